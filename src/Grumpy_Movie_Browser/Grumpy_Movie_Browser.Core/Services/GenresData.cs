/*
 * Maps TMDB genre ids to names, with one table for movies and one for TV. MediaMappers names list
 * items' genre ids through For, and Browse pages get the table sorted by name.
 */
using Grumpy_Movie_Browser.Models;

namespace Grumpy_Movie_Browser.Services;

/// <summary>TMDB's genre lists (genre/movie/list and genre/tv/list).</summary>
public static class GenresData
{
    /// <summary>
    /// TmdbClient also adds this id to every Anime discover query and requires it in Anime
    /// trending.
    /// </summary>
    internal const int Animation = 16;

    private static readonly IReadOnlyDictionary<int, string> Movie = new Dictionary<int, string>
    {
        [28] = "Action", [12] = "Adventure", [16] = "Animation", [35] = "Comedy", [80] = "Crime",
        [99] = "Documentary", [18] = "Drama", [10751] = "Family", [14] = "Fantasy", [36] = "History",
        [27] = "Horror", [10402] = "Music", [9648] = "Mystery", [10749] = "Romance",
        [878] = "Science Fiction", [10770] = "TV Movie", [53] = "Thriller", [10752] = "War", [37] = "Western",
    };

    private static readonly IReadOnlyDictionary<int, string> Tv = new Dictionary<int, string>
    {
        [10759] = "Action & Adventure", [16] = "Animation", [35] = "Comedy", [80] = "Crime",
        [99] = "Documentary", [18] = "Drama", [10751] = "Family", [10762] = "Kids", [9648] = "Mystery",
        [10763] = "News", [10764] = "Reality", [10765] = "Sci-Fi & Fantasy", [10766] = "Soap",
        [10767] = "Talk", [10768] = "War & Politics", [37] = "Western",
    };

    /// <summary>
    /// Tv and Anime both get the TV table; an id missing from it gives no name, and the mapper
    /// drops it.
    /// </summary>
    internal static IReadOnlyDictionary<int, string> For(MediaType type) => type == MediaType.Movie ? Movie : Tv;

    /// <summary>The genres a Browse page offers; every anime is Animation, so Anime leaves it out.</summary>
    public static IEnumerable<KeyValuePair<int, string>> ForBrowseDropdown(MediaType type) =>
        For(type).Where(kv => type != MediaType.Anime || kv.Key != Animation).OrderBy(kv => kv.Value);
}
