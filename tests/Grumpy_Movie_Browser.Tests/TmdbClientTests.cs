/*
 * Exercises TmdbClient over HTTP against an ASP.NET Core app built from Program and run in memory
 * by WebApplicationFactory. The class fixture shares one host across all these tests. Each test
 * gets a new client whose base address ends in /3/, the same path as the default TMDB address in
 * AppServices. Assertions pin the ids, their order, the paging, the mapping into MediaItem and the
 * error messages that this host's fixed data yields.
 */
using Grumpy_Movie_Browser.Models;
using Grumpy_Movie_Browser.Services;
using Microsoft.AspNetCore.Mvc.Testing;

namespace Grumpy_Movie_Browser.Tests;

/// <summary>The calls the pages make, through TmdbClient, against the TMDB stand-in hosted in memory.</summary>
public sealed class TmdbClientTests(WebApplicationFactory<Program> stub) : IClassFixture<WebApplicationFactory<Program>>
{
    /// <summary>
    /// The key defaults to "test-key". FailedCalls passes an empty key to provoke the invalid-key
    /// error.
    /// </summary>
    private TmdbClient Client(string apiKey = "test-key") =>
        new(stub.CreateClient(new WebApplicationFactoryClientOptions { BaseAddress = new Uri("http://localhost/3/") }), apiKey);

    /// <summary>
    /// Reduces a page to its ids in order, so the tests can compare sequences.
    /// </summary>
    private static int[] Ids(PagedResult page) => page.Items.Select(i => i.Id).ToArray();

    [Fact]
    public async Task HomeRails_KeepAnimeToJapaneseAnimationAndSkipUnreleasedAndOneVoteTitles()
    {
        var tmdb = Client();

        Assert.Equal(102, (await tmdb.TrendingAsync(MediaType.Movie, "day", 1)).Items[0].Id);
        Assert.Equal(201, (await tmdb.TrendingAsync(MediaType.Tv, "week", 1)).Items[0].Id);
        // Trending anime must return only items typed Anime, never Tv.
        var anime = await tmdb.TrendingAsync(MediaType.Anime, "week", 1);
        Assert.Equal(new[] { 203, 204 }, Ids(anime));
        Assert.All(anime.Items, i => Assert.Equal(MediaType.Anime, i.MediaType));
        Assert.Equal(105, (await tmdb.DiscoverAsync(MediaType.Movie, 1, SortOption.RecentMovie, null, false)).Items[0].Id);
        // Rating sort is pinned as a full sequence, not only its first item.
        Assert.Equal(new[] { 103, 101, 102, 104 }, Ids(await tmdb.DiscoverAsync(MediaType.Movie, 1, SortOption.Rating, null, false)));
        Assert.Equal(203, (await tmdb.DiscoverAsync(MediaType.Tv, 1, SortOption.Rating, null, false)).Items[0].Id);
    }

    [Fact]
    public async Task Browse_FiltersByGenreSortsAndLoadsTheNextPage()
    {
        var tmdb = Client();

        var first = await tmdb.DiscoverAsync(MediaType.Movie, 1, null, null, false);
        // Page 1 reports two pages in total, and the last two ids only arrive when page 2 is
        // requested.
        Assert.Equal((1, 2), (first.Page, first.TotalPages));
        Assert.Equal(new[] { 102, 103, 101, 106 }, Ids(first));
        Assert.Equal(new[] { 104, 105 }, Ids(await tmdb.DiscoverAsync(MediaType.Movie, 2, null, null, false)));
        Assert.Equal(new[] { 102, 106 }, Ids(await tmdb.DiscoverAsync(MediaType.Movie, 1, SortOption.Popular, 28, false)));
        // This picks the sort by its position in the list, so reordering ForMediaType changes what
        // the test sorts by.
        var newestTv = SortOption.ForMediaType(MediaType.Tv)[2];
        Assert.Equal(new[] { 204, 205, 203, 201 }, Ids(await tmdb.DiscoverAsync(MediaType.Tv, 1, newestTv, null, false)));

        // The anime dropdown must not offer key 16, yet a genre filter on anime must still return
        // items typed Anime.
        Assert.DoesNotContain(GenresData.ForBrowseDropdown(MediaType.Anime), g => g.Key == 16);
        var animeComedy = await tmdb.DiscoverAsync(MediaType.Anime, 1, null, 35, false);
        Assert.Equal(new[] { 204 }, Ids(animeComedy));
        Assert.Equal(MediaType.Anime, animeComedy.Items[0].MediaType);
    }

    [Fact]
    public async Task Search_AllDropsPeopleScopesNarrowAndAdultNeedsTheSetting()
    {
        var tmdb = Client();

        var all = await tmdb.SearchMultiAsync("grum", 1, false);
        // Multi search returns only movie and tv keys. The scoped searches below show that
        // matching ignores case.
        Assert.Equal(new[] { "movie:101", "tv:202" }, all.Items.Select(i => i.ItemKey));
        Assert.Equal(new[] { 101 }, Ids(await tmdb.SearchScopedAsync(MediaType.Movie, "GRUM", 1, false)));
        Assert.Equal(new[] { 202 }, Ids(await tmdb.SearchScopedAsync(MediaType.Tv, "grum", 1, false)));
        Assert.Empty((await tmdb.SearchMultiAsync("velvet", 1, false)).Items);
        // Title 107 is only returned when includeAdult is true.
        Assert.Equal(new[] { 107 }, Ids(await tmdb.SearchMultiAsync("velvet", 1, true)));
    }

    [Fact]
    public async Task MoviePage_ShowsFactsAndRecommendations()
    {
        var dto = await Client().MovieDetailAsync(103);
        var movie = MediaMappers.ToMediaItem(dto);

        Assert.Equal(("Quiet Orbit", "2023", 8.2, "movie:103"), (movie.Title, movie.Year, movie.Rating, movie.ItemKey));
        Assert.Equal(new[] { "Drama", "Science Fiction" }, movie.Genres);
        // Poster paths are made absolute at width w342, and a missing backdrop stays null.
        Assert.Equal("https://image.tmdb.org/t/p/w342/orbit.jpg", movie.PosterUrl);
        Assert.Null(movie.BackdropUrl);
        var rec = Assert.Single(dto.Recommendations!.Results.Select(x => MediaMappers.ToMediaItem(x, MediaType.Movie)));
        Assert.Equal("The Long Grumble", rec.Title);
        Assert.Equal(new[] { "Drama" }, rec.Genres);
        // Recommendations are mapped separately, with backdrops at width w780.
        Assert.Equal("https://image.tmdb.org/t/p/w780/grumble-bd.jpg", rec.BackdropUrl);
    }

    [Fact]
    public async Task TvPage_ShowsSeasonsEpisodesAndRecommendations()
    {
        var tmdb = Client();

        var detail = await tmdb.TvDetailAsync(203, append: true);
        var show = detail.ToMediaItem(MediaType.Anime);
        Assert.Equal(("Starfall Academy", "2020", "anime:203"), (show.Title, show.Year, show.ItemKey));
        // Seasons include season 0 as well as the numbered ones.
        Assert.Equal(new[] { 0, 1 }, detail.Seasons.Select(s => s.SeasonNumber));
        var season = await tmdb.SeasonDetailAsync(203, 1);
        Assert.Equal(new[] { "Entrance Exam", "First Flight", "Meteor Night" }, season.Episodes.Select(e => e.Name));
        Assert.Equal(new[] { 205, 204 }, detail.Recommendations!.Results.Select(x => x.ToMediaItem(MediaType.Anime).Id));
        // Recommendations are only filled when append is true.
        Assert.Null((await tmdb.TvDetailAsync(203, append: false)).Recommendations);
    }

    [Fact]
    public async Task FailedCalls_ThrowWithTmdbsStatusMessage()
    {
        var noKey = await Assert.ThrowsAsync<HttpRequestException>(() => Client("").TrendingAsync(MediaType.Movie, "day", 1));
        // The exception message is TMDB's status text, not a generic HTTP error message.
        Assert.Equal("Invalid API key: You must be granted a valid key.", noKey.Message);
        var unknown = await Assert.ThrowsAsync<HttpRequestException>(() => Client().MovieDetailAsync(999));
        Assert.Equal("The resource you requested could not be found.", unknown.Message);
    }
}
