/*
 * Builds web player addresses for a movie or a single episode, reading the base address again on
 * each call.
 */
namespace Grumpy_Movie_Browser.Services;

/// <summary>Addresses of the web player: PLAYER_BASE_URL, else TMDB's site; a resume adds ?t={seconds}.</summary>
public static class PlayerUrls
{
    private static string Base =>
        (Environment.GetEnvironmentVariable("PLAYER_BASE_URL") is { Length: > 0 } url ? url : "https://www.themoviedb.org").TrimEnd('/');

    public static string Movie(int id, int? resumeSeconds) => Resume($"{Base}/movie/{id}", resumeSeconds);

    public static string Episode(int id, int season, int episode, int? resumeSeconds) =>
        Resume($"{Base}/tv/{id}/season/{season}/episode/{episode}", resumeSeconds);

    /// <summary>
    /// A null, zero or negative time adds nothing, since a lifted comparison with null is false.
    /// </summary>
    private static string Resume(string url, int? seconds) => seconds > 0 ? $"{url}?t={seconds}" : url;
}
