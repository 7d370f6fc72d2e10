/*
 * Keeps a settings screen's gender picker in step with a view model's gender string. The
 * constructor binds a new view model, fills the picker, then preselects the stored value; tapping
 * save copies the selection back, saves, and confirms.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using WELROTRA.App.ViewModels;

namespace WELROTRA.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralSettingsPage : ContentPage
    {
        /// <summary>
        /// Held in a field so the tap handler writes to the bound instance.
        /// </summary>
        private GeneralSettingsViewModel _viewModel;

        public GeneralSettingsPage()
        {
                        InitializeComponent();

                        BindingContext = _viewModel = new GeneralSettingsViewModel();

                        // Index 0 means "Male" and 1 "Female" in both load and save checks.
                        GenderPicker.Items.Add("Male");
                        GenderPicker.Items.Add("Female");
            
                        // Any other stored value, including null, leaves nothing selected.
                        if (_viewModel.Gender == "Male")
                        {
                                GenderPicker.SelectedIndex = 0;
                        }
                        else if (_viewModel.Gender == "Female")
                        {
                                GenderPicker.SelectedIndex = 1;
                        }

                        SaveButton.GestureRecognizers.Add(new TapGestureRecognizer
                        {
                                Command = new Command(() => Device
                                    .BeginInvokeOnMainThread(async () =>
                                    {
                                            // With no selection (index -1) the stored gender stays
                                            // unchanged before saving.
                                            if (GenderPicker.SelectedIndex == 0)
                                            {
                                                    _viewModel.Gender = "Male";
                                            }
                                            else if (GenderPicker.SelectedIndex == 1)
                                            {
                                                    _viewModel.Gender = "Female";
                                            }
                                            
                                            _viewModel.Save();
                                            
                                            // Shown only after Save returns without throwing.
                                            await DisplayAlert("Saved", "Your settings have been saved successfully.", "OK");
                                    }))
                        });
        }
    }
}
