/*
 * Start screen with two tappable views whose gesture recognizers swap the application's main page
 * to an info page or a login page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WELROTRA.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartPage : ContentPage
    {
        public StartPage()
        {
            InitializeComponent();

            // The recognizers are attached after InitializeComponent because the named views exist
            // only once the XAML has loaded.
            var getStartedTap = new TapGestureRecognizer()
            {
                Command = new Command(() => GetStartedButton_Clicked())
            };

            GetStartedButton.GestureRecognizers.Add(getStartedTap);

            LogInButton.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => LogInButton_Clicked())
            });
        }

        void GetStartedButton_Clicked()
        {
            // Assigning MainPage replaces the whole page instead of pushing it, so there is no
            // back navigation to this page.
            Application.Current.MainPage = new InfoPage();
        }

        void LogInButton_Clicked()
        {
            Application.Current.MainPage = new LogInPage(null);
        }
    }
}
