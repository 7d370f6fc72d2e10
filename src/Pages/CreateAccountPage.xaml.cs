/*
 * Builds an account-creation form backed by a settings view model. Tapping the create control
 * copies the picker choice into the view model and checks email, first name and last name in that
 * order. If all three are filled, it saves and replaces the app's main page with TermsPage,
 * passing on the image path given at construction.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WELROTRA.App.ViewModels;

namespace WELROTRA.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateAccountPage : ContentPage
    {
        string _imagePath;
        readonly GeneralSettingsViewModel _viewModel;

        public CreateAccountPage(string imagePath)
        {
            try { InitializeComponent(); } catch (Exception e) { throw e; }
            
            // One instance is both the binding source and the object the tap handler fills and
            // saves.
            BindingContext = _viewModel = new GeneralSettingsViewModel();
            _imagePath = imagePath;

            // Item order fixes the index mapping used below: 0 is "Male", 1 is "Female".
            GenderPicker.Items.Add("Male");
            GenderPicker.Items.Add("Female");

            // A stored gender other than these two leaves the picker unselected (index -1).
            if (_viewModel.Gender == "Male")
            {
                GenderPicker.SelectedIndex = 0;
            }
            else if (_viewModel.Gender == "Female")
            {
                GenderPicker.SelectedIndex = 1;
            }

            CreateButton.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // With no selection (-1), the view model keeps its existing gender.
                        if (GenderPicker.SelectedIndex == 0)
                        {
                            _viewModel.Gender = "Male";
                        }
                        else if (GenderPicker.SelectedIndex == 1)
                        {
                            _viewModel.Gender = "Female";
                        }

                        // Only the first empty field is reported; both null and "" count as empty.
                        if (string.IsNullOrEmpty(EmailEntry.Text))
                        {
                            await DisplayAlert("Error", "You must enter your email address.", "OK");
                            return;
                        }

                        if (string.IsNullOrEmpty(FirstNameEntry.Text))
                        {
                            await DisplayAlert("Error", "You must enter your first name.", "OK");
                            return;
                        }

                        if (string.IsNullOrEmpty(LastNameEntry.Text))
                        {
                            await DisplayAlert("Error", "You must enter your last name.", "OK");
                            return;
                        }

                        // The gender was copied before validation, so a failed check leaves it
                        // changed in the view model but unsaved.
                        _viewModel.Save();
                        // Setting MainPage replaces the root instead of pushing, so there is no
                        // back navigation to this form.
                        Application.Current.MainPage = new TermsPage(_imagePath);
                    });
                })
            });
        }
    }
}
