/*
 * Runs WatchlistStore, ProgressStore and SettingsStore against real JSON files in a temporary
 * folder. xUnit makes a new class instance for each test, so each test gets its own empty folder,
 * and Dispose removes it. The tests reopen stores on the same folder to prove that data survives
 * in the file. They also count Changed events to pin which calls raise them.
 */
using Grumpy_Movie_Browser.Models;
using Grumpy_Movie_Browser.Services;

namespace Grumpy_Movie_Browser.Tests;

/// <summary>Your list, Continue watching and the adult setting, each kept in a fresh folder.</summary>
public sealed class StoreTests : IDisposable
{
    /// <summary>
    /// The "grumpy-" prefix and a unique suffix keep each test's files apart from the others.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("grumpy-").FullName;

    /// <summary>
    /// The delete is recursive because the folder still holds the JSON files the stores wrote.
    /// </summary>
    public void Dispose() => Directory.Delete(_folder, recursive: true);

    [Fact]
    public async Task Watchlist_HoldsAnItemOnceAndReadsItBack()
    {
        var list = new WatchlistStore(_folder);
        var changes = 0;
        list.Changed += (_, _) => changes++;
        var show = new MediaItem { Id = 203, MediaType = MediaType.Anime, Title = "Starfall Academy", PosterUrl = "/p.jpg" };

        await list.AddAsync(show);
        // Adding the same item a second time must not create a second entry, which Assert.Single
        // checks.
        await list.AddAsync(show);
        // A fresh WatchlistStore has nothing in memory, so this read must come from the file.
        var entry = Assert.Single(await new WatchlistStore(_folder).GetAllAsync());
        Assert.True(await list.ContainsAsync("anime:203"));
        var item = WatchlistStore.ToMediaItem(entry);
        // The ItemKey is built from the media type key and the Id, giving "anime:203".
        Assert.Equal(("anime:203", "Starfall Academy", "/p.jpg"), (item.ItemKey, item.Title, item.PosterUrl));

        await list.RemoveAsync("anime:203");
        Assert.False(await list.ContainsAsync("anime:203"));
        // Three add or remove calls are made, but only two Changed events are expected, so one of
        // the calls must raise none.
        Assert.Equal(2, changes);
    }

    [Fact]
    public async Task Progress_UpsertReplacesTheEntryOfItsKeyNewestFirst()
    {
        var progress = new ProgressStore(_folder);
        var changes = 0;
        progress.Changed += (_, _) => changes++;

        await progress.UpsertAsync(new ProgressEntryModel { ItemKey = "tv:201", MediaType = "tv", Id = 201, LastSeason = 1, UpdatedAt = 1 });
        await progress.UpsertAsync(new ProgressEntryModel { ItemKey = "movie:101", MediaType = "movie", Id = 101, UpdatedAt = 2 });
        // UpsertAsync deletes the earlier tv:201 entry and appends this one. The file then holds
        // movie:101 (UpdatedAt 2) and tv:201 (UpdatedAt 3).
        await progress.UpsertAsync(new ProgressEntryModel { ItemKey = "tv:201", MediaType = "tv", Id = 201, LastSeason = 2, UpdatedAt = 3 });

        var all = await progress.GetAllAsync();
        // GetAllAsync sorts by UpdatedAt, newest first, so 3 comes before 2.
        Assert.Equal(new[] { "tv:201", "movie:101" }, all.Select(e => e.ItemKey));
        Assert.Equal(2, all[0].LastSeason);
        // UpsertAsync raises Changed on every call, so three upserts give three events.
        Assert.Equal(3, changes);
    }

    [Fact]
    public void ContinueWatching_PlaysAMovieFromItsPositionAndAShowAtItsLastEpisode()
    {
        static string? Url(ProgressEntryModel entry) => ProgressStore.ToMediaItem(entry).PlayerUrl;

        // PositionSeconds 90 is greater than 0, so 90 is passed as the resume time and appears as
        // ?t=90.
        Assert.Equal("https://www.themoviedb.org/movie/101?t=90", Url(new() { MediaType = "movie", Id = 101, PositionSeconds = 90 }));
        // PositionSeconds defaults to 0, so no resume time is passed and the URL has no t
        // parameter.
        Assert.Equal("https://www.themoviedb.org/movie/101", Url(new() { MediaType = "movie", Id = 101 }));
        // "anime" is not Movie, so the episode URL is built. LastSeason is null and falls back to
        // 1, while LastEpisode is 2.
        Assert.Equal("https://www.themoviedb.org/tv/203/season/1/episode/2", Url(new() { MediaType = "anime", Id = 203, LastEpisode = 2 }));
    }

    [Fact]
    public void Settings_IncludeAdultIsKeptForTheNextStart()
    {
        // With no settings.json yet, the constructor skips parsing and the flag stays false.
        Assert.False(new SettingsStore(_folder).IncludeAdult);
        // The setter writes settings.json at once, so this throwaway instance is enough.
        new SettingsStore(_folder).IncludeAdult = true;
        // The constructor reads IncludeAdult back from the file.
        Assert.True(new SettingsStore(_folder).IncludeAdult);
    }
}
