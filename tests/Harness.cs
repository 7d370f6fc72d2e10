using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Builder;
using WELROTRA.App;
using Xunit;

// The app, Xamarin.Forms and the stand-ins keep their state in statics and in the environment.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WELROTRA.App.Tests
{
    /// <summary>
    /// A phone of its own for each test: HOME (settings and photos) is a folder of the test run,
    /// emptied at each start, and one Backend serves the whole run.
    /// </summary>
    static class Harness
    {
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "welrotra-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly string Picture = Path.Combine(AppContext.BaseDirectory, "blank.jpg");
        static readonly string UploadRoot = Home + "-uploads";
        public static string Uploads => Path.Combine(UploadRoot, "YOUR_DATASET_ID");
        static WebApplication _backend;
        static string _url = "http://127.0.0.1:0";

        [ModuleInitializer]
        internal static void Init()
        {
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
        }

        /// <summary>Starts the Backend, at the same address each time, unless it runs.</summary>
        public static string Online()
        {
            if (_backend == null)
            {
                _backend = Backend.Program.Create(new[] { "--urls", _url, "--uploads", UploadRoot });
                _backend.StartAsync().Wait();
                _url = _backend.Urls.First();
            }
            return _url + "/";
        }

        /// <summary>Stops the Backend, as if the phone were offline, until Online or the next Start.</summary>
        public static void Offline()
        {
            Online();
            _backend.StopAsync().Wait();
            _backend.DisposeAsync().AsTask().Wait();
            _backend = null;
        }

        public static Phone.Phone Start(string email = null, string refused = null, bool camera = true)
        {
            if (Directory.Exists(Home))
                Directory.Delete(Home, true);
            Environment.SetEnvironmentVariable("REFUSED_PERMISSIONS", refused);
            Environment.SetEnvironmentVariable("CAMERA_PICTURE", camera ? Picture : null);
            if (email != null)
            {
                Settings.Email = email;
                Settings.FirstName = "Ann";
                Settings.LastName = "Lee";
                Settings.Gender = "Female";
            }
            return new Phone.Phone(Online());
        }

        /// <summary>Runs the commands in order, each of which must succeed; returns the last screen.</summary>
        public static string Run(this Phone.Phone phone, params string[] commands)
        {
            var screen = phone.Screen();
            foreach (var command in commands)
            {
                screen = phone.Run(command);
                Assert.False(screen.StartsWith("error"), $"{command}: {screen}");
            }
            return screen;
        }

        public static string[] Uploaded() => Directory.Exists(Uploads) ? Directory.GetFiles(Uploads) : new string[0];
    }
}
