/*
 * Runs a media search when the search button is clicked or Enter is pressed in the query box, and
 * shows the first page of results in the grid. The checked scope option chooses between a search
 * across all media types and one limited to movies or TV, and the adult-content flag is read from
 * the shared settings on each run. Clicking a result navigates to that item.
 */
using System;
using System.Collections.Generic;
using Grumpy_Movie_Browser.Services;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

namespace Grumpy_Movie_Browser;

public sealed partial class SearchPage : Page
{
    public SearchPage()
    {
        InitializeComponent();
    }

    private async void RunSearch_Click(object sender, RoutedEventArgs e)
    {
        await RunAsync();
    }

    private async void QueryBox_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key == Windows.System.VirtualKey.Enter)
        {
            await RunAsync();
        }
    }

    private async System.Threading.Tasks.Task RunAsync()
    {
        // Null text becomes empty and whitespace is trimmed, so a query of only spaces clears the
        // grid without calling the service.
        var q = (QueryBox.Text ?? "").Trim();
        if (q.Length == 0)
        {
            ResultGrid.ItemsSource = new List<Models.MediaItem>();
            return;
        }

        var adult = AppServices.Settings.IncludeAdult;
        var ct = System.Threading.CancellationToken.None;

        try
        {
            IReadOnlyList<Models.MediaItem> items;
            // When neither All nor Movies is checked, the search falls through to the TV branch;
            // every branch requests only page 1.
            if (ScopeAll.IsChecked == true)
            {
                var p = await AppServices.Media.SearchMultiAsync(q, 1, adult, ct);
                items = p.Items;
            }
            else if (ScopeMovies.IsChecked == true)
            {
                var p = await AppServices.Media.SearchScopedAsync(Models.MediaType.Movie, q, 1, adult, ct);
                items = p.Items;
            }
            else
            {
                var p = await AppServices.Media.SearchScopedAsync(Models.MediaType.Tv, q, 1, adult, ct);
                items = p.Items;
            }

            ResultGrid.ItemsSource = items;
        }
        catch (Exception)
        {
            // Any failure from the service leaves an empty grid instead of surfacing an error.
            ResultGrid.ItemsSource = new List<Models.MediaItem>();
        }
    }

    private void ResultGrid_ItemClick(object sender, ItemClickEventArgs e)
    {
        // Clicks on anything other than a MediaItem are ignored.
        if (e.ClickedItem is not Models.MediaItem item)
        {
            return;
        }

        NavigationHelper.NavigateToItem(this, item);
    }
}
