/*
 * Shows the terms page and, on a tap of AgreeButton, uploads the photo path given to the
 * constructor. On success it replaces the app's root page with the home page; on failure it hides
 * the loading overlay and shows an alert, so the user can tap again.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WELROTRA.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsPage : ContentPage
    {
        /// <summary>
        /// Null when the page is built without an argument; it is passed to the upload unchanged.
        /// </summary>
        private string _imagePath;
        public TermsPage(string imagePath = null)
        {
            InitializeComponent();
            _imagePath = imagePath;
            TapGestureRecognizer recognizer = new TapGestureRecognizer { Command = new Command(() => AgreeButton_Clicked()) };
            AgreeButton.GestureRecognizers.Add(recognizer);
        }
        async void AgreeButton_Clicked()
        {
            // On success this overlay is never hidden, because the whole page is replaced.
            LoadingGrid.IsVisible = true;
            try
            {
                await EasyApiService.Instance.UploadImageAsync(_imagePath);
            }
            catch (Exception)
            {
                // The user stays on the terms and can tap I AGREE again.
                LoadingGrid.IsVisible = false;
                await DisplayAlert("Error", "Your photo could not be uploaded. Please check your internet connection and try again.", "OK");
                return;
            }
            // Replacing MainPage discards this page, so back navigation cannot return to the
            // terms.
            App.Current.MainPage = new NavigationPage(new HomePage());
        }
    }
}
