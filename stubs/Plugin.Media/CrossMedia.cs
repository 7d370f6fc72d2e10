// Stand-in for the Xam.Plugin.Media package, which no registry serves here: the phone's camera. A
// photo is the picture named by the environment variable CAMERA_PICTURE (stubs/blank.jpg will do),
// copied to <Pictures folder>/<Directory>/<Name> of the options; without CAMERA_PICTURE the phone
// has no camera.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Full
    }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }

        public void Dispose()
        {
        }
    }
}

namespace Plugin.Media
{
    public class CrossMedia
    {
        static readonly CrossMedia _current = new CrossMedia();

        public static CrossMedia Current { get { return _current; } }

        static string Picture { get { return Environment.GetEnvironmentVariable("CAMERA_PICTURE"); } }

        public bool IsCameraAvailable { get { return !string.IsNullOrEmpty(Picture) && File.Exists(Picture); } }

        public bool IsTakePhotoSupported { get { return IsCameraAvailable; } }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            if (!IsCameraAvailable)
                throw new NotSupportedException("No camera available.");
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.Create), options.Directory ?? string.Empty);
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, options.Name ?? Guid.NewGuid() + ".jpg");
            File.Copy(Picture, path, true);
            return Task.FromResult(new MediaFile(path));
        }
    }
}
