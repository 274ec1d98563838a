/*
 * Shows one movie's details, given an integer id passed in during navigation. Loading fetches the
 * detail record and maps it to a media item. It then fills the title, backdrop, metadata line,
 * overview text, watchlist button and a grid of recommendations. The loaded item, kept in
 * _summary, gates the watch and watchlist handlers, which do nothing until loading has set it.
 * Recommendation clicks go to a movie or TV detail page through the extension method at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using Grumpy_Movie_Browser.Models;
using Grumpy_Movie_Browser.Services;

namespace Grumpy_Movie_Browser;

public sealed partial class MovieDetailPage : Page
{
    int _id;
    /// <summary>
    /// Set once loading succeeds. It stays null if the load throws, so both button handlers return
    /// early.
    /// </summary>
    MediaItem? _summary;
    /// <summary>
    /// Re-read from the watchlist store after each toggle rather than flipped locally.
    /// </summary>
    bool _inList;

    public MovieDetailPage()
    {
        InitializeComponent();
    }

    protected override async void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        // Any parameter that is not an int leaves the page empty, because loading never starts.
        if (e.Parameter is not int id) return;
        _id = id;
        // Not awaited; LoadAsync swallows its own exceptions.
        _ = LoadAsync();
    }

    async Task LoadAsync()
    {
        try
        {
            // ConfigureAwait(true) resumes on the UI thread, which the control updates below
            // require.
            var dto = await AppServices.Media.MovieDetailAsync(_id).ConfigureAwait(true);
            _summary = MediaMappers.ToMediaItem(dto);
            TitleBlock.Text = _summary.Title;
            if (!string.IsNullOrEmpty(_summary.BackdropUrl))
                BackdropImage.Source = new BitmapImage(new Uri(_summary.BackdropUrl));
            var genres = string.Join(", ", _summary.Genres);
            // The rating is shown to one decimal. For example, year 2010, genres Action and Drama,
            // and rating 7.84 give "2010 · Action, Drama · 7.8★".
            MetaBlock.Text = $"{_summary.Year} · {genres} · {_summary.Rating:0.0}★";
            OverviewBlock.Text = _summary.Overview ?? "";
            _inList = await AppServices.Watchlist.ContainsAsync(_summary.ItemKey).ConfigureAwait(true);
            WatchlistButton.Content = _inList ? "Remove from list" : "Add to list";
            // Recommendations are mapped as movies. If there are none, the grid gets an empty
            // list.
            var recs = dto.Recommendations?.Results
                .Select(x => MediaMappers.ToMediaItem(x, MediaType.Movie))
                .ToList() ?? new List<MediaItem>();
            RecGrid.ItemsSource = recs;
        }
        catch { }
    }

    private async void Watch_Click(object sender, RoutedEventArgs e)
    {
        if (_summary == null) return;
        // A prior progress record with the same item key carries its position, duration and
        // watched episodes into the new entry; otherwise they start at zero or empty.
        var saved = (await AppServices.Progress.GetAllAsync()).FirstOrDefault(p => p.ItemKey == _summary.ItemKey);
        var entry = new ProgressEntryModel
        {
            ItemKey = _summary.ItemKey,
            MediaType = _summary.MediaType.DbKey(),
            Id = _summary.Id,
            Title = _summary.Title,
            PosterUrl = _summary.PosterUrl,
            BackdropUrl = _summary.BackdropUrl,
            PositionSeconds = saved?.PositionSeconds ?? 0,
            DurationSeconds = saved?.DurationSeconds ?? 0,
            WatchedEpisodes = saved?.WatchedEpisodes ?? "",
            UpdatedAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
        };
        await AppServices.Progress.UpsertAsync(entry);
        // A saved position of zero is passed as null.
        PlayRouting.PlayMovie(Frame, _summary, entry.PositionSeconds > 0 ? entry.PositionSeconds : null);
    }

    private async void Watchlist_Click(object sender, RoutedEventArgs e)
    {
        if (_summary == null) return;
        if (_inList)
            await AppServices.Watchlist.RemoveAsync(_summary.ItemKey);
        else
            await AppServices.Watchlist.AddAsync(_summary);
        _inList = await AppServices.Watchlist.ContainsAsync(_summary.ItemKey);
        WatchlistButton.Content = _inList ? "Remove from list" : "Add to list";
    }

    private void RecGrid_ItemClick(object sender, ItemClickEventArgs e)
    {
        if (e.ClickedItem is not MediaItem m) return;
        NavigationHelper.NavigateToItem(this, m);
    }
}

public static class NavigationHelper
{
    public static void NavigateToItem(this Page page, MediaItem item)
    {
        // Movies get the bare id, which MovieDetailPage.OnNavigatedTo requires as an int. Every
        // other media type goes to the TV page, with IsAnime set only for anime.
        if (item.MediaType == MediaType.Movie)
            page.Frame.Navigate(typeof(MovieDetailPage), item.Id);
        else
            page.Frame.Navigate(typeof(TvDetailPage), new TvDetailNavArgs { Id = item.Id, IsAnime = item.MediaType == MediaType.Anime });
    }
}
