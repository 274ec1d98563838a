/*
 * A saved playback record for one title, kept by ProgressStore and turned back into a playable
 * MediaItem.
 */
namespace Grumpy_Movie_Browser.Models;

public sealed class ProgressEntryModel
{
    public string ItemKey { get; set; } = "";

    /// <summary>The MediaType's DbKey.</summary>
    public string MediaType { get; set; } = "";

    public int Id { get; set; }

    public string Title { get; set; } = "";

    public string? PosterUrl { get; set; }

    public string? BackdropUrl { get; set; }

    /// <summary>
    /// When null, ProgressStore.ToMediaItem plays season 1, episode 1.
    /// </summary>
    public int? LastSeason { get; set; }

    public int? LastEpisode { get; set; }

    /// <summary>
    /// Only a value above zero is passed on as a resume time.
    /// </summary>
    public int PositionSeconds { get; set; }

    public int DurationSeconds { get; set; }

    public string WatchedEpisodes { get; set; } = "";

    /// <summary>Unix milliseconds.</summary>
    public long UpdatedAt { get; set; }
}
