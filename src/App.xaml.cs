/*
 * Chooses the first page from stored settings: with no saved email the app opens StartPage,
 * otherwise a navigation stack rooted at HomePage. When a debugger is attached every stored
 * setting is wiped first, so debug runs always land on StartPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Microsoft.Azure.Mobile;
using Microsoft.Azure.Mobile.Analytics;
using Microsoft.Azure.Mobile.Crashes;
using WELROTRA.App.Pages;

namespace WELROTRA.App
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent(); //DO NOT move this

            if (System.Diagnostics.Debugger.IsAttached)
            {
                Settings.ClearSettings();      // For testing         
            }

            if (string.IsNullOrEmpty(Settings.Email))
                MainPage = new StartPage();
            else
                MainPage = new NavigationPage(new HomePage(null, null));
        }

        protected override void OnStart()
        {
            // Starts analytics and crash reporting, with the per-platform keys joined in one
            // semicolon-separated string.
            MobileCenter.Start("ios=YOUR_IOS_APP_SECRET;" +
                           "android=YOUR_ANDROID_APP_SECRET", typeof(Analytics), typeof(Crashes));
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
