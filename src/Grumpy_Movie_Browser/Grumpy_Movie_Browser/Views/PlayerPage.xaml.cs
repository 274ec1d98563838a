/*
 * Loads a PlayerNavArgs address into the Player view; the Next button jumps once to the next
 * episode's address and then hides.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Grumpy_Movie_Browser;

/// <summary>The web player; MainPage's bars are hidden while it shows.</summary>
public sealed partial class PlayerPage : Page
{
    private string? _nextUrl;

    public PlayerPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Null when the window's root frame does not hold a MainPage, so the bar calls are then
    /// skipped.
    /// </summary>
    private static MainPage? Shell => (Window.Current.Content as Frame)?.Content as MainPage;

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        // Bars are hidden before the parameter check, so they stay hidden even with no valid
        // arguments until the page is left.
        Shell?.SetChromeVisible(false);
        if (e.Parameter is not PlayerNavArgs args)
        {
            return;
        }
        TitleBlock.Text = args.Title;
        _nextUrl = args.NextUrl;
        NextButton.Visibility = string.IsNullOrEmpty(_nextUrl) ? Visibility.Collapsed : Visibility.Visible;
        Player.Navigate(new Uri(args.Url));
    }

    protected override void OnNavigatedFrom(NavigationEventArgs e)
    {
        Shell?.SetChromeVisible(true);
        base.OnNavigatedFrom(e);
    }

    private void Next_Click(object sender, RoutedEventArgs e)
    {
        if (string.IsNullOrEmpty(_nextUrl))
        {
            return;
        }
        Player.Navigate(new Uri(_nextUrl));
        // Cleared after use so Next works only once per navigation.
        _nextUrl = null;
        NextButton.Visibility = Visibility.Collapsed;
    }
}
