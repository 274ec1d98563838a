/*
 * Keeps a toggle switch in step with the shared IncludeAdult setting: it is read each time the
 * page is shown and written back on every toggle, so later searches use the new value.
 */
using Grumpy_Movie_Browser.Services;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Grumpy_Movie_Browser;

public sealed partial class SettingsPage : Page
{
    public SettingsPage()
    {
        InitializeComponent();
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        AdultSwitch.IsOn = AppServices.Settings.IncludeAdult;
    }

    private void AdultSwitch_Toggled(object sender, RoutedEventArgs e)
    {
        AppServices.Settings.IncludeAdult = AdultSwitch.IsOn;
    }
}
