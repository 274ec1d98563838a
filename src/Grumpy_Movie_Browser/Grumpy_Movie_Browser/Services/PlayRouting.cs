/*
 * Builds PlayerNavArgs from a MediaItem and sends a frame to PlayerPage with them; episodes also
 * get a title suffix and the next episode's address.
 */
using Grumpy_Movie_Browser.Models;
using Windows.UI.Xaml.Controls;

namespace Grumpy_Movie_Browser.Services;

/// <summary>Opens the web player on a movie or an episode.</summary>
public static class PlayRouting
{
    public static void NavigateToPlayer(Frame frame, PlayerNavArgs args) => frame.Navigate(typeof(PlayerPage), args);

    public static void PlayMovie(Frame frame, MediaItem item, int? resumeSeconds) =>
        NavigateToPlayer(frame, new PlayerNavArgs
        {
            Url = PlayerUrls.Movie(item.Id, resumeSeconds),
            Title = item.Title,
            ItemKey = item.ItemKey,
            MediaType = item.MediaType,
            TmdbId = item.Id,
        });

    /// <summary>
    /// The next address is set only when both next season and next episode are given, and never
    /// resumes; season 2, episode 3 gives the title "Name · S2E3".
    /// </summary>
    public static void PlayEpisode(Frame frame, MediaItem item, int season, int episode, int? resumeSeconds, int? nextSeason, int? nextEpisode) =>
        NavigateToPlayer(frame, new PlayerNavArgs
        {
            Url = PlayerUrls.Episode(item.Id, season, episode, resumeSeconds),
            Title = $"{item.Title} · S{season}E{episode}",
            ItemKey = item.ItemKey,
            MediaType = item.MediaType,
            TmdbId = item.Id,
            NextUrl = nextSeason is int s && nextEpisode is int e ? PlayerUrls.Episode(item.Id, s, e, null) : null,
        });
}
