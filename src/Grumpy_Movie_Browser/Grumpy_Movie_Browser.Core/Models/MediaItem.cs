/*
 * One title as the app handles it, filled by MediaMappers from TMDB answers or rebuilt by the
 * stores from saved entries.
 */
namespace Grumpy_Movie_Browser.Models;

public sealed class MediaItem
{
    public int Id { get; init; }

    public MediaType MediaType { get; init; }

    public string Title { get; init; } = "";

    public string? Overview { get; init; }

    public string? PosterUrl { get; init; }

    public string? BackdropUrl { get; init; }

    public string Year { get; init; } = "";

    public double Rating { get; init; }

    public List<string> Genres { get; init; } = new();

    public string? PlayerUrl { get; init; }

    /// <summary>
    /// Tv with Id 42 gives "tv:42"; watchlist and progress entries are matched by this key.
    /// </summary>
    public string ItemKey => $"{MediaType.DbKey()}:{Id}";
}
