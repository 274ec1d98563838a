/*
 * A title saved to the watchlist, built by WatchlistStore.AddAsync from a MediaItem and holding
 * just enough to rebuild a basic MediaItem.
 */
namespace Grumpy_Movie_Browser.Models;

public sealed class WatchlistEntryModel
{
    public string ItemKey { get; set; } = "";

    /// <summary>The MediaType's DbKey.</summary>
    public string MediaType { get; set; } = "";

    public int Id { get; set; }

    public string Title { get; set; } = "";

    public string? PosterUrl { get; set; }

    public string? BackdropUrl { get; set; }

    /// <summary>Unix milliseconds.</summary>
    public long AddedAt { get; set; }
}
