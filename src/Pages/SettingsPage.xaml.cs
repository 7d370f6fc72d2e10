/*
 * Sets up tap handlers for three on-page elements on a settings screen. The back button closes the
 * page by popping the modal stack. The general-settings row pushes GeneralSettingsPage onto the
 * navigation stack. The log-out row asks for confirmation, then clears stored settings and makes
 * StartPage the app's root page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Newtonsoft.Json;

namespace WELROTRA.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            InitializeComponent();

            TapGestureRecognizer BackButtonTap = new TapGestureRecognizer
            {
                Command = new Command(() => {
                    BackButton_Clicked();
                })
            };
            BackButton.GestureRecognizers.Add(BackButtonTap);

            GeneralSettingsGrid.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // The push is queued on the main thread because navigation changes the UI.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PushAsync(new GeneralSettingsPage());
                    });
                })
            });

            LogOutGrid.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var answer = await DisplayAlert("Log out", "Are you sure you want to log out?", "Yes", "No");
                        if (answer)
                        {
                            // Settings are cleared before StartPage is built, so StartPage starts
                            // without the old values. Setting MainPage replaces the whole
                            // navigation stack instead of popping pages.
                            Settings.ClearSettings();
                            Application.Current.MainPage = new StartPage();
                        }
                    });
                })
            });
        }
        /// <summary>
        /// As an async void method, any exception from PopModalAsync cannot be awaited or caught by
        /// the tap command.
        /// </summary>
        async void BackButton_Clicked()
        {
            await Navigation.PopModalAsync();
        }
    }
}
