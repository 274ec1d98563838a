/*
 * A fixed set of sort choices pairing a label with TMDB's sort_by value; the private constructor
 * means no other instances exist.
 */
namespace Grumpy_Movie_Browser.Models;

public sealed class SortOption
{
    public static readonly SortOption Popular = new("Popular", "popularity.desc");
    public static readonly SortOption Rating = new("Top rated", "vote_average.desc");
    public static readonly SortOption RecentMovie = new("New releases", "primary_release_date.desc");
    public static readonly SortOption RecentTv = new("New releases", "first_air_date.desc");

    private SortOption(string label, string value)
    {
        Label = label;
        Value = value;
    }

    public string Label { get; }

    /// <summary>TMDB's sort_by.</summary>
    public string Value { get; }

    /// <summary>
    /// Movies sort new releases by primary release date; TV and Anime both use the first air date,
    /// since TmdbClient queries anime as TV.
    /// </summary>
    public static IReadOnlyList<SortOption> ForMediaType(MediaType type) =>
        type == MediaType.Movie ? new[] { Popular, Rating, RecentMovie } : new[] { Popular, Rating, RecentTv };

    public override string ToString() => Label;
}
