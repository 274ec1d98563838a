/*
 * Shows a paged grid of media items of one media type, fetched from
 * AppServices.Media.DiscoverAsync with the chosen sort and genre filter. Navigation sets the type
 * and fills the sort and genre boxes. Each filter change starts a fresh reload from page one,
 * while the Load more button appends the next page. One cancellation source, replaced on every
 * reload, lets a reload discard the results of fetches still in flight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Grumpy_Movie_Browser.Models;
using Grumpy_Movie_Browser.Services;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Grumpy_Movie_Browser
{
    public sealed partial class BrowsePage : Page
    {
        private MediaType _mediaType;
        private int? _genreId;
        private SortOption _sort;
        private int _page;
        /// <summary>
        /// Starts at 1 so that, with _page at 0, LoadNextAsync lets the first page be fetched
        /// before any result reports the real count.
        /// </summary>
        private int _totalPages = 1;
        private bool _loading;
        /// <summary>
        /// Set while OnNavigatedTo fills the combo boxes, so the SelectionChanged handlers ignore
        /// the changes that filling causes and only one reload runs.
        /// </summary>
        private bool _suppress;
        private CancellationTokenSource _reloadCts = new CancellationTokenSource();
        private readonly List<MediaItem> _items = new List<MediaItem>();

        private sealed class GenreItem
        {
            public GenreItem(int? id, string label)
            {
                Id = id;
                Label = label;
            }

            public int? Id { get; }
            public string Label { get; }
        }

        public BrowsePage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // A parameter that is not a MediaType falls back to the enum's default value.
            _mediaType = e.Parameter is MediaType t ? t : default(MediaType);
            TitleBlock.Text = _mediaType == MediaType.Movie ? "Movies"
                : _mediaType == MediaType.Tv ? "TV shows"
                : _mediaType == MediaType.Anime ? "Anime"
                : "Browse";

            _suppress = true;
            var sorts = SortOption.ForMediaType(_mediaType);
            SortBox.ItemsSource = sorts;
            SortBox.SelectedIndex = 0;
            _sort = sorts[0];
            var genreMap = GenresData.ForBrowseDropdown(_mediaType);
            var genreItems = new List<GenreItem> { new GenreItem(null, "All") };
            genreItems.AddRange(genreMap.Select(kv => new GenreItem(kv.Key, kv.Value)));
            GenreBox.ItemsSource = genreItems;
            GenreBox.DisplayMemberPath = "Label";
            GenreBox.SelectedIndex = 0;
            _genreId = null;
            _suppress = false;

            ReloadAsync();
        }

        private async void GenreBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suppress || !(GenreBox.SelectedItem is GenreItem g)) return;
            _genreId = g.Id;
            await ReloadAsync().ConfigureAwait(true);
        }

        private async void SortBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suppress || !(SortBox.SelectedItem is SortOption s)) return;
            _sort = s;
            await ReloadAsync().ConfigureAwait(true);
        }

        private async void LoadMore_Click(object sender, RoutedEventArgs e)
        {
            await LoadNextAsync().ConfigureAwait(true);
        }

        private async Task ReloadAsync()
        {
            // Cancelling the old token makes any fetch still running drop its result and skip its
            // cleanup, so stale pages never mix into the fresh list.
            _reloadCts.Cancel();
            _reloadCts = new CancellationTokenSource();
            _items.Clear();
            _page = 0;
            _totalPages = 1;
            await LoadNextCoreAsync().ConfigureAwait(true);
        }

        private async Task LoadNextAsync()
        {
            // Skips when a fetch is already running or the last known page has been reached;
            // ReloadAsync bypasses this check.
            if (_loading || _page >= _totalPages) return;
            await LoadNextCoreAsync().ConfigureAwait(true);
        }

        private async Task LoadNextCoreAsync()
        {
            _loading = true;
            LoadMoreButton.IsEnabled = false;
            StatusText.Visibility = Visibility.Collapsed;
            var token = _reloadCts.Token;
            var includeAdult = AppServices.Settings.IncludeAdult;
            try
            {
                var next = _page + 1;
                var result = await AppServices.Media.DiscoverAsync(_mediaType, next, _sort, _genreId, includeAdult, token)
                    .ConfigureAwait(true);
                if (token.IsCancellationRequested) return;
                // The page number comes from the result rather than from next, and _totalPages
                // bounds further loads; for example, with page 2 of 5 returned, the button stays
                // enabled.
                _page = result.Page;
                _totalPages = result.TotalPages;
                _items.AddRange(result.Items);
                // Setting ItemsSource to null first makes the grid rebind to the same list
                // instance that now holds the added items.
                ItemGrid.ItemsSource = null;
                ItemGrid.ItemsSource = _items;
            }
            catch (Exception ex)
            {
                if (token.IsCancellationRequested) return;
                StatusText.Text = ex.Message;
                StatusText.Visibility = Visibility.Visible;
            }
            finally
            {
                // A cancelled load leaves _loading and the button to the reload that replaced it,
                // which sets both on its own run.
                if (!token.IsCancellationRequested)
                {
                    _loading = false;
                    LoadMoreButton.IsEnabled = _page < _totalPages;
                }
            }
        }

        private void ItemGrid_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!(e.ClickedItem is MediaItem item)) return;
            NavigationHelper.NavigateToItem(this, item);
        }
    }
}
