/*
 * Sets up the app window on launch. It puts a root Frame in the window if there is none, and opens
 * MainPage in it unless the launch is a prelaunch. It sends the system back request to the frame
 * that MainPage exposes as ShellFrame, so back moves within MainPage rather than the root frame.
 * Suspension is acknowledged at once, with nothing saved.
 */
using System;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Grumpy_Movie_Browser
{
    public sealed partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            Suspending += OnSuspending;
        }

        protected override void OnLaunched(LaunchActivatedEventArgs e)
        {
            // Any error from setting the bounds mode is swallowed, so launch continues with the
            // default bounds.
            try
            {
                Windows.UI.ViewManagement.ApplicationView.GetForCurrentView().SetDesiredBoundsMode(
                    Windows.UI.ViewManagement.ApplicationViewBoundsMode.UseCoreWindow);
            }
            catch
            {
            }

            Frame rootFrame = Window.Current.Content as Frame;

            if (rootFrame == null)
            {
                rootFrame = new Frame();
                rootFrame.NavigationFailed += OnNavigationFailed;

                Window.Current.Content = rootFrame;
            }

            if (!e.PrelaunchActivated && rootFrame.Content == null)
            {
                rootFrame.Navigate(typeof(MainPage), e.Arguments);
            }

            SystemNavigationManager.GetForCurrentView().BackRequested += OnBackRequested;

            Window.Current.Activate();
        }

        private void OnBackRequested(object sender, BackRequestedEventArgs e)
        {
            if (!(Window.Current.Content is Frame rootFrame)
                || !(rootFrame.Content is MainPage main))
            {
                return;
            }

            // When ShellFrame has no history, e.Handled stays false and the system applies its own
            // back behaviour.
            if (!main.ShellFrame.CanGoBack)
            {
                return;
            }

            main.ShellFrame.GoBack();
            e.Handled = true;
        }

        private void OnNavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            throw new Exception("Failed to load page '" + e.SourcePageType.FullName + "'.");
        }

        private void OnSuspending(object sender, SuspendingEventArgs e)
        {
            // Completing the deferral straight away lets suspension proceed without waiting.
            e.SuspendingOperation.GetDeferral().Complete();
        }
    }
}
