using Windows.Storage;

namespace Grumpy_Movie_Browser.Services;

/// <summary>The app's services, made once: the stores keep their files in the app's local folder.</summary>
public static class AppServices
{
    private static readonly string Folder = ApplicationData.Current.LocalFolder.Path;

    public static SettingsStore Settings { get; } = new(Folder);

    public static TmdbClient Media { get; } = new(
        new HttpClient { BaseAddress = new Uri(Environment.GetEnvironmentVariable("TMDB_BASE_URL") ?? "https://api.themoviedb.org/3/") },
        Environment.GetEnvironmentVariable("TMDB_API_KEY") ?? "");

    public static WatchlistStore Watchlist { get; } = new(Folder);

    public static ProgressStore Progress { get; } = new(Folder);
}
