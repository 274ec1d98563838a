/*
 * Hosts the app shell: an inner content frame plus top and bottom bars. Tab and settings buttons
 * navigate that frame, and BrowsePage receives a MediaType that selects movies, TV or anime. After
 * load and after every frame navigation, the system back button is shown only when the frame has
 * history.
 */
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Media.Animation;

namespace Grumpy_Movie_Browser;

public sealed partial class MainPage : Page
{
    public MainPage()
    {
        InitializeComponent();
        Loaded += MainPage_Loaded;
        ContentFrame.Navigated += ContentFrame_Navigated;
    }

    /// <summary>
    /// This exposes the inner frame so other code can navigate inside the shell.
    /// </summary>
    public Frame ShellFrame => ContentFrame;

    /// <summary>
    /// Both bars are toggled together; other pages call this to hide the shell chrome.
    /// </summary>
    public void SetChromeVisible(bool visible)
    {
        var v = visible ? Visibility.Visible : Visibility.Collapsed;
        TopBar.Visibility = v;
        BottomBar.Visibility = v;
    }

    private void MainPage_Loaded(object sender, RoutedEventArgs e)
    {
        // Loaded can fire again when the page re-enters the tree, and this check stops a second
        // HomePage from being pushed.
        if (ContentFrame.Content == null)
        {
            ContentFrame.Navigate(typeof(HomePage), null, new SuppressNavigationTransitionInfo());
        }
        UpdateBackButton();
    }

    private void ContentFrame_Navigated(object sender, NavigationEventArgs e)
    {
        UpdateBackButton();
    }

    private void UpdateBackButton()
    {
        SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = ContentFrame.CanGoBack
            ? AppViewBackButtonVisibility.Visible
            : AppViewBackButtonVisibility.Collapsed;
    }

    private void Settings_Click(object sender, RoutedEventArgs e)
    {
        // Settings uses a drill-in transition, while the tabs suppress transitions. Every click
        // pushes a new back-stack entry, even for the page already shown.
        ContentFrame.Navigate(typeof(SettingsPage), null, new DrillInNavigationTransitionInfo());
    }

    private void TabHome_Click(object sender, RoutedEventArgs e)
    {
        ContentFrame.Navigate(typeof(HomePage), null, new SuppressNavigationTransitionInfo());
    }

    private void TabMovies_Click(object sender, RoutedEventArgs e)
    {
        ContentFrame.Navigate(typeof(BrowsePage), Models.MediaType.Movie, new SuppressNavigationTransitionInfo());
    }

    private void TabTv_Click(object sender, RoutedEventArgs e)
    {
        ContentFrame.Navigate(typeof(BrowsePage), Models.MediaType.Tv, new SuppressNavigationTransitionInfo());
    }

    private void TabAnime_Click(object sender, RoutedEventArgs e)
    {
        ContentFrame.Navigate(typeof(BrowsePage), Models.MediaType.Anime, new SuppressNavigationTransitionInfo());
    }

    private void TabSearch_Click(object sender, RoutedEventArgs e)
    {
        ContentFrame.Navigate(typeof(SearchPage), null, new SuppressNavigationTransitionInfo());
    }
}
