/*
 * Checks the rules the user journeys rest on. These cover the setters of GeneralSettingsViewModel,
 * date fallback in Image.GetDateTimeTaken, Settings.ClearSettings, the order of checks in
 * CameraChecker.CheckAccess, and the file upload in EasyApiService. Most tests start the app
 * through Harness first, passing a refused permission or camera flag where a branch needs one.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WELROTRA.App.Models;
using WELROTRA.App.ViewModels;
using Xunit;

namespace WELROTRA.App.Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void Gender_keeps_only_Male_and_Female()
        {
            Harness.Start();
            var model = new GeneralSettingsViewModel { Gender = "Female" };

            model.Gender = "male";
            // "male" in lower case is rejected, so the earlier "Female" stays: the setter compares
            // case-sensitively.
            Assert.Equal("Female", model.Gender);
            model.Gender = "Male";
            Assert.Equal("Male", model.Gender);
        }

        [Fact]
        public void TimeZone_keeps_only_integers_normalised()
        {
            Harness.Start();
            var model = new GeneralSettingsViewModel { TimeZone = " +05" };
            // " +05" is read as the integer 5 and stored in that normal form, without the space,
            // sign or leading zero.
            Assert.Equal("5", model.TimeZone);

            model.TimeZone = "UTC+1";
            // "UTC+1" is not an integer, so the value stays 5.
            Assert.Equal("5", model.TimeZone);
        }

        [Fact]
        public void GetDateTimeTaken_parses_the_text_else_falls_back()
        {
            var created = new DateTime(2020, 1, 2, 3, 4, 5);

            var parsed = new Image { DateTimeTaken = "2017-07-14T10:00:00Z", CreatedAt = created }.GetDateTimeTaken();
            // The result is compared in UTC, so the test holds whatever the machine's local time
            // zone.
            Assert.Equal(new DateTime(2017, 7, 14, 10, 0, 0, DateTimeKind.Utc), parsed.ToUniversalTime());
            // An empty text falls back to CreatedAt.
            Assert.Equal(created, new Image { DateTimeTaken = "", CreatedAt = created }.GetDateTimeTaken());
            var now = new Image { DateTimeTaken = "not a date", CreatedAt = created }.GetDateTimeTaken();
            // Text that does not parse falls back to the current time, checked to within 5
            // seconds.
            Assert.True(Math.Abs((now - DateTime.Now).TotalSeconds) < 5);
        }

        [Fact]
        public void ClearSettings_empties_every_key()
        {
            Harness.Start(email: "ann@example.org");
            // Every key is set non-empty first, so an empty value afterwards proves ClearSettings
            // reached it.
            Settings.UserId = Settings.MobileServiceAuthenticationToken = Settings.FacebookAuthToken = "x";
            Settings.FacebookAuthExpiration = Settings.FacebookId = Settings.Locale = Settings.TimeZone = "x";
            Settings.SelfieFolder = "x";

            Settings.ClearSettings();

            Assert.All(new[] { Settings.UserId, Settings.MobileServiceAuthenticationToken, Settings.FacebookAuthToken,
                Settings.FacebookAuthExpiration, Settings.FacebookId, Settings.Email, Settings.FirstName, Settings.LastName,
                Settings.Gender, Settings.Locale, Settings.TimeZone, Settings.SelfieFolder }, value => Assert.Equal("", value));
        }

        /// <summary>
        /// The rows show the order of checks. Camera permission comes first. Storage permission is
        /// checked only when isAndroid is true, so the third row succeeds. Camera presence comes
        /// last.
        /// </summary>
        [Theory]
        [InlineData("Camera", true, true, CameraStatus.NoCameraAccess)]
        [InlineData("Storage", true, true, CameraStatus.NoStorageAccess)]
        [InlineData("Storage", false, true, CameraStatus.Success)]
        [InlineData(null, true, false, CameraStatus.NoAvailableCamera)]
        [InlineData(null, true, true, CameraStatus.Success)]
        public async Task CheckAccess_stops_at_the_first_failing_step(string refused, bool isAndroid, bool camera, CameraStatus expected)
        {
            Harness.Start(refused: refused, camera: camera);

            Assert.Equal(expected, await CameraChecker.CheckAccess(isAndroid));
        }

        [Fact]
        public async Task UploadImageAsync_posts_the_file_as_the_part_selfie_named_by_a_guid()
        {
            Harness.Start();
            var before = Harness.Uploaded();

            await EasyApiService.Instance.UploadImageAsync(Harness.Picture);

            var uploaded = Assert.Single(Harness.Uploaded().Except(before));
            // The stored name is a GUID with the extension ".jpg".
            Assert.True(Guid.TryParse(Path.GetFileNameWithoutExtension(uploaded), out _));
            Assert.Equal(".jpg", Path.GetExtension(uploaded));
            Assert.Equal(File.ReadAllBytes(Harness.Picture), File.ReadAllBytes(uploaded));
        }

        [Fact]
        public async Task UploadImageAsync_without_a_path_posts_nothing()
        {
            Harness.Start();
            var before = Harness.Uploaded();

            await EasyApiService.Instance.UploadImageAsync(null);
            await EasyApiService.Instance.UploadImageAsync("");

            // Neither a null path nor an empty path adds any upload.
            Assert.Equal(before, Harness.Uploaded());
        }
    }
}
