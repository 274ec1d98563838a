/*
 * Shows one TV or anime show's detail page and lets the user start playback, browse seasons,
 * toggle the watchlist and open recommendations. The navigation argument supplies the show id and
 * the anime flag; loading then fetches the details and fills the header, watchlist state, season
 * picker, first season's episodes and recommendations. Choosing a season reloads the episode list.
 * Clicking an episode saves a progress entry and then routes to playback with the following
 * episode from the shown list. Episode loading does nothing until `_detail` is set, and the
 * buttons do nothing until `_summary` is set.
 */
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using Grumpy_Movie_Browser.Models;
using Grumpy_Movie_Browser.Services;

namespace Grumpy_Movie_Browser;

public sealed partial class TvDetailPage : Page
{
    private int _id;
    /// <summary>
    /// Passed to every ToMediaItem call, so the summary and the recommendations share the Tv or
    /// Anime type.
    /// </summary>
    private MediaType _type = MediaType.Tv;
    private MediaItem? _summary;
    private TvDetailDto? _detail;
    /// <summary>
    /// Starts at 1 and is the fallback season when the show lists no seasons.
    /// </summary>
    private int? _selSeason = 1;
    /// <summary>
    /// Mirrors watchlist membership; after each toggle it is re-read from the store rather than
    /// flipped locally.
    /// </summary>
    private bool _inList;

    public TvDetailPage()
    {
        InitializeComponent();
    }

    protected override async void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        // Any other parameter leaves the page blank.
        if (e.Parameter is not TvDetailNavArgs args)
        {
            return;
        }
        _id = args.Id;
        _type = args.IsAnime ? MediaType.Anime : MediaType.Tv;
        LoadShowAsync();
    }

    private async Task LoadShowAsync()
    {
        var ct = CancellationToken.None;
        try
        {
            _detail = await AppServices.Media.TvDetailAsync(_id, append: true, ct).ConfigureAwait(true);
            _summary = _detail.ToMediaItem(_type);
            TitleBlock.Text = _summary.Title;
            if (!string.IsNullOrEmpty(_summary.BackdropUrl))
            {
                BackdropImage.Source = new BitmapImage(new Uri(_summary.BackdropUrl));
            }
            string genres = string.Join(", ", _summary.Genres);
            // Example: year 2019, genres Drama and Crime, rating 8.46 gives "2019 · Drama, Crime ·
            // 8.5★".
            MetaBlock.Text = $"{_summary.Year} · {genres} · {_summary.Rating:0.0}★";
            OverviewBlock.Text = _summary.Overview ?? "";

            _inList = await AppServices.Watchlist.ContainsAsync(_summary.ItemKey, ct).ConfigureAwait(true);
            WatchlistButton.Content = _inList ? "Remove from list" : "Add to list";

            List<SeasonSummaryDto> seasons = _detail.Seasons.OrderBy(s => s.SeasonNumber).ToList();
            SeasonBox.ItemsSource = seasons;
            // Prefers the lowest season numbered above zero: with seasons 0, 1 and 2 it picks 1.
            // If only season 0 exists, it picks 0. If the list is empty, `_selSeason` keeps its
            // value.
            var firstReal = seasons.FirstOrDefault(s => s.SeasonNumber > 0) ?? seasons.FirstOrDefault();
            if (firstReal != null)
            {
                SeasonBox.SelectedItem = firstReal;
                _selSeason = firstReal.SeasonNumber;
            }
            LoadEpisodesForSeason(_selSeason ?? 1, ct);

            // A missing Recommendations block yields an empty grid instead of null.
            List<MediaItem> rec = _detail.Recommendations?.Results.Select(x => x.ToMediaItem(_type)).ToList() ?? new();
            RecGrid.ItemsSource = rec;
        }
        catch
        {
        }
    }

    private async void SeasonBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (SeasonBox.SelectedItem is not SeasonSummaryDto sel)
        {
            return;
        }
        _selSeason = sel.SeasonNumber;
        await LoadEpisodesForSeason(sel.SeasonNumber, CancellationToken.None).ConfigureAwait(true);
    }

    private async Task LoadEpisodesForSeason(int season, CancellationToken ct)
    {
        // Requires LoadShowAsync to have stored the details first.
        if (_detail == null)
        {
            return;
        }
        try
        {
            SeasonDetailDto sd = await AppServices.Media.SeasonDetailAsync(_id, season, ct).ConfigureAwait(true);
            List<EpisodeView> eps = sd.Episodes.OrderBy(ep => ep.EpisodeNumber).Select(ep => new EpisodeView
            {
                Season = season,
                Number = ep.EpisodeNumber,
                Name = ep.Name
            }).ToList();
            EpisodeList.ItemsSource = eps;
        }
        catch
        {
            // On failure the list is cleared, so the previous season's episodes are not left
            // showing.
            EpisodeList.ItemsSource = new List<EpisodeView>();
        }
    }

    private void WatchFirst_Click(object sender, RoutedEventArgs e)
    {
        if (_summary == null)
        {
            return;
        }
        // Always starts at season 1, episode 1 and passes no next episode.
        PlayRouting.PlayEpisode(Frame, _summary, 1, 1, null, null, null);
    }

    private async void EpisodeList_ItemClick(object sender, ItemClickEventArgs e)
    {
        if (e.ClickedItem is not EpisodeView ev || _summary == null)
        {
            return;
        }
        int? nextSeason = null;
        int? nextEpisode = null;
        // The next episode comes only from the list currently shown. With E1 to E10 listed,
        // clicking E10 gives index 9; 10 < 10 fails, so both values stay null.
        if (EpisodeList.ItemsSource is IEnumerable<EpisodeView> episodes)
        {
            List<EpisodeView> flat = episodes.ToList();
            int idx = flat.FindIndex(x => x.Season == ev.Season && x.Number == ev.Number);
            if (idx >= 0 && idx + 1 < flat.Count)
            {
                nextSeason = flat[idx + 1].Season;
                nextEpisode = flat[idx + 1].Number;
            }
        }

        // Looked up only to carry the already watched episodes over into the new entry.
        ProgressEntryModel? saved = (await AppServices.Progress.GetAllAsync(CancellationToken.None).ConfigureAwait(true)).FirstOrDefault(p => p.ItemKey == _summary.ItemKey);
        // Position and duration reset to 0 for the chosen episode; UpdatedAt is Unix time in
        // milliseconds.
        ProgressEntryModel entry = new()
        {
            ItemKey = _summary.ItemKey,
            MediaType = _summary.MediaType.DbKey(),
            Id = _summary.Id,
            Title = _summary.Title,
            PosterUrl = _summary.PosterUrl,
            BackdropUrl = _summary.BackdropUrl,
            LastSeason = ev.Season,
            LastEpisode = ev.Number,
            PositionSeconds = 0,
            DurationSeconds = 0,
            WatchedEpisodes = saved?.WatchedEpisodes ?? "",
            UpdatedAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
        };
        await AppServices.Progress.UpsertAsync(entry, CancellationToken.None).ConfigureAwait(true);
        // Runs after the upsert is awaited, so the progress entry is written before playback
        // opens.
        PlayRouting.PlayEpisode(Frame, _summary, ev.Season, ev.Number, null, nextSeason, nextEpisode);
    }

    public sealed class EpisodeView
    {
        public int Season { get; init; }

        public int Number { get; init; }

        public string Name { get; init; } = "";

        /// <summary>
        /// For example, Number 3 and Name "Pilot" give "E3: Pilot".
        /// </summary>
        public string Line => $"E{Number}: {Name ?? ""}";
    }

    private async void Watchlist_Click(object sender, RoutedEventArgs e)
    {
        if (_summary == null)
        {
            return;
        }
        CancellationToken ct = CancellationToken.None;
        if (_inList)
        {
            await AppServices.Watchlist.RemoveAsync(_summary.ItemKey, ct).ConfigureAwait(true);
        }
        else
        {
            await AppServices.Watchlist.AddAsync(_summary, ct).ConfigureAwait(true);
        }
        // Re-reads membership so the button text matches what the store holds after the add or
        // remove.
        _inList = await AppServices.Watchlist.ContainsAsync(_summary.ItemKey, ct).ConfigureAwait(true);
        WatchlistButton.Content = _inList ? "Remove from list" : "Add to list";
    }

    private void RecGrid_ItemClick(object sender, ItemClickEventArgs e)
    {
        if (e.ClickedItem is not MediaItem item)
        {
            return;
        }
        NavigationHelper.NavigateToItem(this, item);
    }
}
