/*
 * Runs the app's user journeys by typing commands into Phone.Run and reading back the printed
 * screen. The checks cover the screen text, MainPage and navigation types, Settings values, and
 * the files Harness.Uploaded lists. Each test starts a fresh app through Harness.Start, optionally
 * with a stored email or a refused permission, and then chains taps, typing, picks, swipes and
 * waits. The screen text always opens with "=== Title ===", so StartsWith checks which page is on
 * top. Alerts show as "[alert] Title: Message" lines and must be tapped away before the page
 * beneath takes taps again.
 */
using System.IO;
using System.Linq;
using Microsoft.Azure.Mobile;
using WELROTRA.App.Pages;
using Xamarin.Forms;
using Xunit;

namespace WELROTRA.App.Tests
{
    /// <summary>The app's jobs, run through the stand-in phone as a user would.</summary>
    public class JobTests
    {
        /// <summary>
        /// In the sign-up camera, tapping this tips button takes the photo, as the preview with
        /// RETRY shows.
        /// </summary>
        const string Ready = "tap GOT IT, I'M READY";

        /// <summary>
        /// Reaches the sign-up camera from StartPage by the same two taps a user makes, for the
        /// tests that start from there.
        /// </summary>
        static Phone.Phone SignUpCamera()
        {
            var phone = Harness.Start();
            phone.Run("tap GET STARTED", "tap TRY IT NOW");
            return phone;
        }

        [Fact]
        public void Start_without_an_email_shows_StartPage_and_starts_MobileCenter()
        {
            var phone = Harness.Start();

            Assert.IsType<StartPage>(phone.App.MainPage);
            Assert.StartsWith("=== Start ===", phone.Screen());
            // Checks that starting the app also configured MobileCenter, whatever page it opens.
            Assert.True(MobileCenter.Configured);
        }

        [Fact]
        public void Start_with_a_stored_email_opens_HomePage_in_a_NavigationPage()
        {
            var phone = Harness.Start(email: "ann@example.org");

            var navigation = Assert.IsType<NavigationPage>(phone.App.MainPage);
            Assert.IsType<HomePage>(navigation.CurrentPage);
        }

        [Fact]
        public void StartPage_GET_STARTED_opens_InfoPage()
        {
            Assert.StartsWith("=== Info ===", Harness.Start().Run("tap GET STARTED"));
        }

        [Fact]
        public void StartPage_LOG_IN_opens_LogInPage()
        {
            Assert.StartsWith("=== Log In ===", Harness.Start().Run("tap LOG IN"));
        }

        [Fact]
        public void InfoPage_shows_both_slides_and_TRY_IT_NOW_opens_the_sign_up_camera()
        {
            var phone = Harness.Start();

            Assert.Contains("take a selfie", phone.Run("tap GET STARTED"));
            // Each swipe advances the carousel one slide, so the second slide's text appears.
            Assert.Contains("build up our artificial intelligence", phone.Run("swipe"));
            var camera = phone.Run("tap TRY IT NOW");
            Assert.Contains("Tip #1", camera);
            Assert.Contains("GOT IT, I'M READY", camera);
        }

        [Fact]
        public void Sign_up_camera_takes_a_photo_and_CONTINUE_opens_AnalyzingPage()
        {
            var phone = SignUpCamera();

            var preview = phone.Run(Ready);
            // The preview lists the photo as a stream image, and Phone measures it by reading the
            // whole stream. Exactly one file lands in Settings.SelfieFolder.
            Assert.Contains("[image 160 bytes]", preview);
            Assert.Contains("RETRY", preview);
            Assert.DoesNotContain("Tip #1", preview);
            Assert.Single(Directory.GetFiles(Settings.SelfieFolder));
            Assert.StartsWith("=== Analysing ===", phone.Run("tap CONTINUE"));
        }

        [Fact]
        public void Sign_up_camera_with_the_camera_refused_shows_its_alert()
        {
            var phone = Harness.Start(refused: "Camera");
            phone.Run("tap GET STARTED", "tap TRY IT NOW");

            // With the camera refused, READY raises the access alert instead of taking a photo.
            Assert.Contains("[alert] Error: You must grant the application access to your camera.", phone.Run(Ready));
            var tips = phone.Run("tap OK");
            Assert.Contains("Tip #1", tips);
            // After the alert is dismissed, no ActivityIndicator may still be running on the tips
            // page.
            Assert.DoesNotContain("[busy]", tips);
            // Clearing REFUSED_PERMISSIONS lifts the refusal, so the next READY takes the photo
            // and shows RETRY.
            System.Environment.SetEnvironmentVariable("REFUSED_PERMISSIONS", null);
            Assert.Contains("RETRY", phone.Run(Ready));
        }

        [Fact]
        public void AnalyzingPage_fills_over_five_seconds_then_opens_ResultsPage()
        {
            var phone = SignUpCamera();
            phone.Run(Ready, "tap CONTINUE");

            // Waiting 4 of the 5 seconds gives 4 / 5 = 0.80, and Phone prints the ProgressBar with
            // two decimals.
            Assert.Contains("[progress 0.80]", phone.Run("wait 4"));
            // One more second reaches the full 5 seconds, and the page moves on to Results.
            Assert.StartsWith("=== Results ===", phone.Run("wait 1"));
        }

        [Fact]
        public void ResultsPage_LOG_IN_then_CREATE_ACCOUNT_opens_CreateAccountPage()
        {
            var phone = SignUpCamera();
            phone.Run(Ready, "tap CONTINUE", "wait 5");

            Assert.StartsWith("=== Log In ===", phone.Run("tap LOG IN"));
            Assert.StartsWith("=== Create Account ===", phone.Run("tap CREATE ACCOUNT"));
        }

        [Fact]
        public void CreateAccountPage_SIGN_UP_saves_the_settings_and_opens_TermsPage()
        {
            var phone = Harness.Start();
            // "pick 1 Female" selects the item by its text in the first picker on screen. The
            // entries are numbered in screen order: email, first name, last name.
            phone.Run("tap LOG IN", "tap CREATE ACCOUNT", "type 1 ann@example.org", "type 2 Ann", "type 3 Lee", "pick 1 Female");

            // The terms page shows "Betingelser" as its title.
            Assert.StartsWith("=== Betingelser ===", phone.Run("tap SIGN UP"));
            Assert.Equal(new[] { "ann@example.org", "Ann", "Lee", "Female" },
                new[] { Settings.Email, Settings.FirstName, Settings.LastName, Settings.Gender });
        }

        [Fact]
        public void CreateAccountPage_SIGN_UP_reports_the_first_empty_field_and_stays()
        {
            var phone = Harness.Start();
            phone.Run("tap LOG IN", "tap CREATE ACCOUNT", "type 2 Ann");

            Assert.Contains("[alert] Error: You must enter your email address.", phone.Run("tap SIGN UP"));
            Assert.StartsWith("=== Create Account ===", phone.Run("tap OK"));
            // "type 2" with no text sets entry 2 to the empty string, since Numbered returns ""
            // when no text follows. With the email now filled, the first name becomes the first
            // empty field.
            Assert.Contains("[alert] Error: You must enter your first name.", phone.Run("type 1 ann@example.org", "type 2", "tap SIGN UP"));
            // The failed SIGN UP saves nothing, so Email stays empty.
            Assert.Equal("", Settings.Email);
        }

        [Fact]
        public void TermsPage_I_AGREE_uploads_the_selfie_and_opens_HomePage()
        {
            var phone = SignUpCamera();
            phone.Run(Ready, "tap CONTINUE", "wait 5", "tap LOG IN", "tap CREATE ACCOUNT",
                "type 1 ann@example.org", "type 2 Ann", "type 3 Lee", "pick 1 Male", "tap SIGN UP");
            // Uploads are snapshotted before tapping, so Except later isolates exactly the new
            // file.
            var before = Harness.Uploaded();

            Harness.Offline();
            // While offline, the upload fails and an error alert stays on the terms page.
            Assert.Contains("[alert] Error: Your photo could not be uploaded.", phone.Run("tap I AGREE"));
            var terms = phone.Run("tap OK");
            Assert.StartsWith("=== Betingelser ===", terms);
            Assert.DoesNotContain("[busy]", terms);
            Harness.Online();

            var home = phone.Run("tap I AGREE");

            Assert.StartsWith("=== Home ===", home);
            Assert.Contains("Ann Lee", home);
            var uploaded = Assert.Single(Harness.Uploaded().Except(before));
            // The stored upload is byte for byte the photo the camera took.
            Assert.Equal(File.ReadAllBytes(Harness.Picture), File.ReadAllBytes(uploaded));
        }

        [Fact]
        public void HomePage_shows_the_user_and_the_selfies_and_the_gear_opens_SettingsPage()
        {
            var phone = Harness.Start(email: "ann@example.org");
            // Screen prints each non-empty Label on its own line, so the name and the gender
            // appear as consecutive lines.
            Assert.Contains("Ann Lee\nFemale\n", phone.Screen());
            // Records the managed thread id of every change to the gallery's image collection, to
            // check later which thread made them.
            var threads = new System.Collections.Generic.List<int>();
            ((ViewModels.GalleryViewModel)phone.Top.BindingContext).ImageCollection.CollectionChanged +=
                (sender, e) => threads.Add(System.Environment.CurrentManagedThreadId);
            Settings.SelfieFolder = Path.Combine(Harness.Home, "Selfies");
            Directory.CreateDirectory(Settings.SelfieFolder);
            // A 7-byte file is put in the selfie folder while HomePage is hidden, so returning
            // home must pick it up.
            File.WriteAllBytes(Path.Combine(Settings.SelfieFolder, "1.jpg"), new byte[7]);

            Assert.StartsWith("=== Settings ===", phone.Run("tap ⚙"));
            Assert.Contains("[image 7 bytes]", phone.Run("tap BACK TO PROFILE"));
            Assert.NotEmpty(threads);
            // Every collection change happened on the thread running the test, not on another
            // thread.
            Assert.All(threads, thread => Assert.Equal(System.Environment.CurrentManagedThreadId, thread));
        }

        [Fact]
        public void HomePage_upload_sends_the_new_selfie_says_Syncing_and_lists_it_at_home()
        {
            var phone = Harness.Start(email: "ann@example.org");
            var before = Harness.Uploaded();

            // The upload button takes a photo at once, so the preview with RETRY shows.
            Assert.Contains("RETRY", phone.Run("tap UPLOAD A NEW SELFIE"));
            Assert.Contains("[alert] Syncing: Your photo will now be uploaded", phone.Run("tap CONTINUE"));
            // The upload completes by the time the Syncing alert shows.
            Assert.Single(Harness.Uploaded().Except(before));
            var home = phone.Run("tap OK");
            Assert.StartsWith("=== Home ===", home);
            Assert.Contains("[image 160 bytes]", home);

            Harness.Offline();
            phone.Run("tap UPLOAD A NEW SELFIE");
            Assert.Contains("[alert] Error: Your photo could not be uploaded.", phone.Run("tap CONTINUE"));
            // OK is tapped twice, because each tap closes only the newest alert. Then HomePage is
            // back on top.
            Assert.StartsWith("=== Home ===", phone.Run("tap OK", "tap OK"));
        }

        [Fact]
        public void SettingsPage_opens_general_settings_and_BACK_TO_PROFILE_closes_it()
        {
            var phone = Harness.Start(email: "ann@example.org");
            phone.Run("tap ⚙");

            Assert.StartsWith("=== General settings ===", phone.Run("tap General settings"));
            // Back pops General settings and returns to Settings.
            Assert.StartsWith("=== Settings ===", phone.Run("back"));
            Assert.StartsWith("=== Home ===", phone.Run("tap BACK TO PROFILE"));
        }

        [Fact]
        public void SettingsPage_Log_out_asks_and_only_Yes_clears_the_settings()
        {
            var phone = Harness.Start(email: "ann@example.org");
            phone.Run("tap ⚙");

            // An alert with both buttons prints them as "[Yes] [No]", Accept first.
            Assert.Contains("[alert] Log out: Are you sure you want to log out?\n[Yes] [No]", phone.Run("tap Log out"));
            // No answers the alert as cancel, so the page stays and the email survives.
            Assert.StartsWith("=== Settings ===", phone.Run("tap No"));
            Assert.Equal("ann@example.org", Settings.Email);

            Assert.StartsWith("=== Start ===", phone.Run("tap Log out", "tap Yes"));
            Assert.Equal("", Settings.Email);
        }

        [Fact]
        public void GeneralSettingsPage_SAVE_SETTINGS_saves_names_and_gender_and_says_so()
        {
            var phone = Harness.Start(email: "ann@example.org");
            // Only the first name is retyped, so the last name keeps its stored value.
            phone.Run("tap ⚙", "tap General settings", "type 1 Bo", "pick 1 Male");

            Assert.Contains("[alert] Saved: Your settings have been saved successfully.", phone.Run("tap SAVE SETTINGS"));
            Assert.Equal(new[] { "Bo", "Lee", "Male" }, new[] { Settings.FirstName, Settings.LastName, Settings.Gender });
        }
    }
}
