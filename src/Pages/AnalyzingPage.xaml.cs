/*
 * Fills a progress bar linearly over five seconds, then replaces the app's root page with a
 * results page for the same image path.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WELROTRA.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnalyzingPage : ContentPage
    {
        private string _imagePath;

        public AnalyzingPage(string imagePath)
        {
            InitializeComponent();

            _imagePath = imagePath;

            StartProgressing();
        }

        private void StartProgressing()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await MainProgressBar.ProgressTo(1, 5000, Easing.Linear);
                // Assigning MainPage swaps the root instead of pushing a page, so this page is not
                // left on a back stack.
                Application.Current.MainPage = new ResultsPage(_imagePath);
            });
        }
    }
}
