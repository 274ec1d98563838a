/*
 * Builds the home screen as a list of horizontal rails: the saved watchlist and playback progress
 * come first, then up to six remote sections for trending, new and top-rated titles. While the
 * page is shown, it listens to the watchlist and progress Changed events, and any local change
 * rebuilds everything. Each load clears the rails and shows the spinner. It then binds the rails,
 * or shows an empty message carrying the last remote error, or shows an error text. Clicking an
 * item in a list tagged "continue" resumes in the player when a player URL exists; otherwise it
 * opens the item's details.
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

namespace Grumpy_Movie_Browser;

public sealed partial class HomePage : Page
{
    public HomePage()
    {
        InitializeComponent();
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        // These handlers are removed in OnNavigatedFrom, so the stores only trigger reloads while
        // this page is current.
        AppServices.Watchlist.Changed += OnLocalStoreChanged;
        AppServices.Progress.Changed += OnLocalStoreChanged;
        // The task is discarded because LoadAsync shows its own failures in ErrorText or
        // EmptyText.
        _ = LoadAsync();
    }

    protected override void OnNavigatedFrom(NavigationEventArgs e)
    {
        AppServices.Watchlist.Changed -= OnLocalStoreChanged;
        AppServices.Progress.Changed -= OnLocalStoreChanged;
        base.OnNavigatedFrom(e);
    }

    private void OnLocalStoreChanged(object? sender, EventArgs e)
    {
        // Every local change reloads all rails, including the six remote requests.
        _ = LoadAsync();
    }

    private async void Refresh_Click(object sender, RoutedEventArgs e)
    {
        await LoadAsync();
    }

    private async Task LoadAsync()
    {
        ErrorText.Visibility = Visibility.Collapsed;
        EmptyText.Visibility = Visibility.Collapsed;
        LoadRing.Visibility = Visibility.Visible;
        LoadRing.IsActive = true;
        // Clearing the source first removes the old rails while loading. lastError keeps the
        // message of the most recent failing remote section.
        RailsList.ItemsSource = null;
        string? lastError = null;

        try
        {
            // With no token, a load keeps running even after the page is left.
            var ct = CancellationToken.None;
            var includeAdult = AppServices.Settings.IncludeAdult;

            var rails = new List<HomeRail>();

            var saved = (await AppServices.Watchlist.GetAllAsync(ct)).ToList();
            // An empty store adds no rail, so the home screen omits "Your list".
            if (saved.Count > 0)
            {
                rails.Add(new HomeRail
                {
                    Id = "watchlist",
                    Title = "Your list",
                    Items = saved.Select(WatchlistStore.ToMediaItem).ToList(),
                });
            }

            var progress = (await AppServices.Progress.GetAllAsync(ct)).ToList();
            if (progress.Count > 0)
            {
                rails.Add(new HomeRail
                {
                    Id = "continue",
                    Title = "Continue watching",
                    Items = progress.Select(ProgressStore.ToMediaItem).ToList(),
                });
            }

            // Exceptions are caught here: the message is stored in lastError and null is returned,
            // so a failing endpoint only drops its own rail. window is an object so discover calls
            // can pass false; any non-string window falls back to "week". Only page 1 is
            // requested.
            async Task<List<MediaItem>?> Section(MediaType t, object window, bool discover, SortOption sort = default)
            {
                try
                {
                    return discover
                        ? (await AppServices.Media.DiscoverAsync(t, 1, sort, null, includeAdult, ct)).Items
                        : (await AppServices.Media.TrendingAsync(t, window is string w ? w : "week", 1, ct)).Items;
                }
                catch (Exception ex)
                {
                    lastError = ex.Message;
                    return null;
                }
            }

            // The six requests are awaited one after another, so a load takes their summed time.
            // The array order fixes the indices read below.
            var sections = new[]
            {
                await Section(MediaType.Movie, "day", false),
                await Section(MediaType.Tv, "week", false),
                await Section(MediaType.Anime, "week", false),
                await Section(MediaType.Movie, false, true, SortOption.RecentMovie),
                await Section(MediaType.Movie, false, true, SortOption.Rating),
                await Section(MediaType.Tv, false, true, SortOption.Rating),
            };

            var trendingMovie = sections[0];
            var trendingTv = sections[1];
            var trendingAnime = sections[2];
            var newMovies = sections[3];
            var topMovies = sections[4];
            var topTv = sections[5];

            foreach (var (title, items) in new[]
            {
                ("Trending movies today", trendingMovie),
                ("Trending TV this week", trendingTv),
                ("Trending anime this week", trendingAnime),
                ("New movie releases", newMovies),
                ("Top rated movies", topMovies),
                ("Top rated TV", topTv),
            })
            {
                // Null (failed) and empty sections are skipped. Ids count existing rails: with
                // both local rails present, the first remote rail gets "rail-2". Take(24) caps
                // each rail.
                if (items is { Count: > 0 })
                {
                    rails.Add(new HomeRail
                    {
                        Id = $"rail-{rails.Count}",
                        Title = title,
                        Items = items.Take(24).ToList(),
                    });
                }
            }

            // This is reached only when both stores are empty and every section failed or returned
            // nothing.
            if (rails.Count == 0)
            {
                EmptyText.Text = lastError == null
                    ? "No content loaded."
                    : $"No content loaded. {lastError}";
                EmptyText.Visibility = Visibility.Visible;
                return;
            }

            RailsList.ItemsSource = rails;
        }
        catch (Exception ex)
        {
            // This catches failures outside Section, such as reading the local stores.
            ErrorText.Text = ex.Message;
            ErrorText.Visibility = Visibility.Visible;
        }
        finally
        {
            // The finally block also runs on the empty-message return, so the spinner always
            // stops.
            LoadRing.IsActive = false;
            LoadRing.Visibility = Visibility.Collapsed;
        }
    }

    private void GridView_ItemClick(object sender, ItemClickEventArgs e)
    {
        if (e.ClickedItem is not MediaItem item || sender is not ListViewBase lv)
        {
            return;
        }

        // Only a "continue" list item with a non-empty PlayerUrl resumes directly; continue items
        // without a URL fall through to the normal item navigation.
        if (lv.Tag is string tag && tag == "continue" && !string.IsNullOrEmpty(item.PlayerUrl))
        {
            PlayRouting.NavigateToPlayer(Frame, new PlayerNavArgs
            {
                Url = item.PlayerUrl,
                Title = item.Title,
                ItemKey = item.ItemKey,
                MediaType = item.MediaType,
                TmdbId = item.Id,
            });
            return;
        }

        NavigationHelper.NavigateToItem(this, item);
    }
}
