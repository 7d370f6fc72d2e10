/*
 * Shows two info views in a carousel, and tapping the get-started element replaces the app's root
 * page with a camera page for sign-up.
 */
namespace WELROTRA.App.Pages
{
	using System.Collections.Generic;

	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	using WELROTRA.App.Views;
	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InfoPage : ContentPage
	{
		public InfoPage ()
		{
			InitializeComponent();

			MainCarousel.ItemsSource = new List<DataTemplate>
			{
				new DataTemplate(() => new Info1()),
				new DataTemplate(() => new Info2()),
			};

			var tapped = new TapGestureRecognizer
			{
				Command = new Command(() => GetStartedButton_Clicked()),
			};
			GetStartedButton.GestureRecognizers.Add(tapped);
		}

		void GetStartedButton_Clicked()
		{
			// Assigning MainPage swaps the root page outright, so this page is dropped rather than
			// pushed onto a back stack.
			Application.Current.MainPage = new CameraPage(userIsSigningUp: true);
		}
	}
}
