/*
 * Shows a list bound to a gallery view model, the user's name and gender from Settings, and tap
 * targets that open the camera and settings pages. The constructor sets up bindings, taps and an
 * optional alert. OnAppearing refreshes the labels and reloads the images each time the page
 * appears.
 */
using System;
using WELROTRA.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WELROTRA.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Same instance as the BindingContext, so LoadImages updates what the list shows.
        /// </summary>
        GalleryViewModel _viewModel;

        public HomePage(string messageTitle = null, string messageText = null)
        {
            InitializeComponent();

            this.BindingContext = _viewModel = new GalleryViewModel();

            MainListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                    return;

                ((ListView)sender).SelectedItem = null;
            };

            // AnalyzeButton
            var AnalyzeButtonTap = new TapGestureRecognizer { Command = new Command(() => AnalyzeButton_Clicked()) };
            AnalyzeButton.GestureRecognizers.Add(AnalyzeButtonTap);

            // SettingsButton
            var SettingsButtonTap = new TapGestureRecognizer { Command = new Command(() => SettingsButton_Clicked()) };
            SettingsLabel.GestureRecognizers.Add(SettingsButtonTap);

            // The alert is shown only when both the title and the text are non-empty.
            if (!string.IsNullOrEmpty(messageTitle) && !string.IsNullOrEmpty(messageText))
            {
                ShowMessage(messageTitle, messageText);
            }
        }

        void Load()
        {
            // Load returns without waiting for LoadImages to finish.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await _viewModel.LoadImages();
            });
        }

        void ShowMessage(string messageTitle, string messageText)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await DisplayAlert(messageTitle, messageText, "OK");
            });
        }

        protected override void OnAppearing()
        {
            FullNameLabel.Text = $"{Settings.FirstName} {Settings.LastName}";
            GenderLabel.Text = Settings.Gender;

            // Runs on every appearance, so images reload after returning from the camera or
            // settings pages.
            Load();

            base.OnAppearing();
        }

        void AnalyzeButton_Clicked()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushAsync(new CameraPage(false));
            });
        }

        async void SettingsButton_Clicked()
        {
            // Settings opens modally inside its own NavigationPage, while the camera page is
            // pushed onto this page's stack.
            await Navigation.PushModalAsync(new NavigationPage(new SettingsPage()));
        }
    }
}
