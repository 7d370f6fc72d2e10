/*
 * Holds an image path and, when the log-in control is tapped, swaps the app's whole main page for
 * a log-in page that receives that path.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Settings;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Microsoft.WindowsAzure.MobileServices;
using Plugin.Settings.Abstractions;


namespace WELROTRA.App.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ResultsPage : ContentPage
	{

		private string _imagePath;

		public ResultsPage(string imagePath)
		{
			InitializeComponent();
			_imagePath = imagePath;

			var tapGestureRecognizer = new TapGestureRecognizer {
				Command = new Command(() => LogInButton_Clicked())
			};
			LogInButton.GestureRecognizers.Add(tapGestureRecognizer);
		}

		void LogInButton_Clicked()
		{
			// Setting MainPage drops the current page and its navigation stack rather than
			// pushing, so there's no back step to this page.
			Application.Current.MainPage = new LogInPage(_imagePath);
		}
	}
}
