/*
 * Shows a login screen where tapping the create control replaces the app's root page with an
 * account-creation page, passing along the optional image path given at construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WELROTRA.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogInPage : ContentPage
    {
        string _imagePath;

        public LogInPage(string imagePath=null)
        {
            InitializeComponent();
            _imagePath = imagePath;

            // A tap gesture is attached in code, so the control reacts to taps whatever its
            // element type.
            CreateButton.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => { CreateButton_Clicked(); })
            });
        }

        private void CreateButton_Clicked()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Assigning MainPage replaces the whole root, so this login page is not kept for
                // back navigation.
                Application.Current.MainPage = new CreateAccountPage(_imagePath);
            });
        }
    }
}
