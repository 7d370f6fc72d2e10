/*
 * Captures a photo with the device camera, shows a preview, and then either passes its path to an
 * analysis page during sign-up or uploads it in the background. Taps on three buttons drive the
 * flow: start hides the tips, shows a spinner and runs the capture; retry runs the capture again;
 * continue acts on the stored image path. The capture routine first checks camera and storage
 * access, then saves the photo under a timestamped name, records its folder in Settings and swaps
 * the spinner for the preview. The image path is state set by the capture and read by continue and
 * by the upload.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions.Abstractions;
using System;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WELROTRA.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraPage : ContentPage
	{
        /// <summary>
        /// Set only after a successful capture, so continue reads null if no photo has been taken
        /// yet.
        /// </summary>
        private string _imagePath;
        /// <summary>
        /// Guards the start button against repeat taps while a capture runs; a failed capture clears
        /// it again. RETRY calls the capture method directly and bypasses this flag.
        /// </summary>
        private bool _takePictureButtonClicked = false;

        /// <summary>
        /// When userIsSigningUp is false the capture starts at once from here; otherwise the page
        /// waits for a tap on the start button.
        /// </summary>
        public CameraPage(bool userIsSigningUp = false)
        {
            InitializeComponent();

            var takePictureCommand = new Command(() =>
            {
                if (!_takePictureButtonClicked)
                {
                    _takePictureButtonClicked = true;

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.MainScrollView.IsVisible = false;
                        this.TakePictureButtonGrid.IsVisible = false;
                        this.MainActivityIndicatorGrid.IsVisible = true;
                    });

                    this.TakePictureButton_Clicked();
                }
            });

            TakePictureButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = takePictureCommand });

            RetryButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => this.TakePictureButton_Clicked()) });

            ContinueButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (userIsSigningUp)
                    {
                        // During sign-up the whole navigation root is replaced by the analysis
                        // page, which receives the photo path instead of an upload happening here.
                        Application.Current.MainPage = new AnalyzingPage(this._imagePath);
                    }
                    else
                    {
                        // Not awaited, so the alert and the return to root run while the upload is
                        // still in progress; UploadImage reports a failed upload itself.
                        this.UploadImage();

                        await DisplayAlert("Syncing", "Your photo will now be uploaded for further analysis. You will receive the results of this shortly.", "OK");

                        await Navigation.PopToRootAsync();
                    }
                });
            })});

            if (!userIsSigningUp)
            {
                // Running the command here also sets the guard flag, so taps on the start button
                // are ignored until this capture fails or is cancelled.
                takePictureCommand.Execute(null);
            }
        }

        /// <summary>
        /// The method is async void, so a caller cannot catch its exceptions; the try/catch turns
        /// any upload failure into an alert.
        /// </summary>
        private async void UploadImage()
        {
            try
            {
                await EasyApiService.Instance.UploadImageAsync(this._imagePath);
            }
            catch (Exception)
            {
                // The page may already be gone from the stack, so the alert is shown on MainPage.
                await Application.Current.MainPage.DisplayAlert("Error", "Your photo could not be uploaded. Please check your internet connection and try again.", "OK");
            }
        }

        private void TakePictureButton_Clicked()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The flag tells the checker whether the platform is Android; any status other
                // than the three handled below falls through to the capture branch.
                var checkStatus = await CameraChecker.CheckAccess(Device.RuntimePlatform == Device.Android);

                switch (checkStatus)
                {
                    case CameraStatus.NoCameraAccess:
                        await DisplayAlert("Error", "You must grant the application access to your camera. Please go into Settings on your device and allow WELROTRA to access camera features.", "OK");
                        break;
                    case CameraStatus.NoStorageAccess:
                        await DisplayAlert("Error", "You must grant the application access to your external storage. Please go into Settings on your device and allow WELROTRA to access external storage.", "OK");
                        break;
                    case CameraStatus.NoAvailableCamera:
                        await DisplayAlert("No camera", "There is no camera avaialble on your device. A camera is required to use this app.", "OK");
                        break;
                    default:
                        // Milliseconds since the Unix epoch in UTC: 1.5 seconds past the epoch
                        // gives 1500 and the file name "1500.jpg", so captures get distinct names
                        // unless they fall in the same millisecond.
                        var timestampInt = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
                        var fileName = string.Format("{0}.jpg", timestampInt);

                        MediaFile file = null;

                        file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                        {
                            PhotoSize = PhotoSize.Full,
                            Directory = "Selfies",
                            Name = fileName
                        });

                        // A null file means the capture was cancelled; the tips come back below.
                        if (file != null)
                        {
                            this._imagePath = file.Path;

                            var split = _imagePath.Split('/');

                            // Drops the last '/'-separated segment, so "/a/Selfies/1500.jpg" gives
                            // "/a/Selfies"; a path with no '/' gives an empty folder.
                            Settings.SelfieFolder = string.Join("/", split.Take(split.Length - 1).ToArray());

                            // The factory runs when the preview loads; it takes the stream first
                            // and only then disposes the MediaFile.
                            var imageSource = ImageSource.FromStream(() =>
                            {
                                var stream = file.GetStream();
                                file.Dispose();
                                return stream;
                            });

                            Preview.Source = imageSource;

                            // PreviewGrid's visibility is what the check after the switch uses to
                            // tell whether a photo exists.
                            this.MainActivityIndicatorGrid.IsVisible = false;
                            this.PreviewGrid.IsVisible = true;
                            this.ButtonGrid.IsVisible = true;
                        }
                        break;
                }

                // Without a preview (no photo was taken yet) the tips and button come back, so the
                // user can try again.
                if (!this.PreviewGrid.IsVisible)
                {
                    // After an earlier success PreviewGrid stays visible, so a cancelled retry
                    // skips this reset and keeps the old preview and path.
                    _takePictureButtonClicked = false;
                    this.MainScrollView.IsVisible = true;
                    this.TakePictureButtonGrid.IsVisible = true;
                    this.MainActivityIndicatorGrid.IsVisible = false;
                }
            });
        }
	}
}
