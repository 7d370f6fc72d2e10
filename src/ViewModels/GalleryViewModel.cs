/*
 * Loads every file in the selfie folder as bytes through a platform service and shows them as a
 * bindable list of gallery images. Reading runs on a background task, while each change to the
 * bound collection is queued to the main thread. Each entry keeps both a displayable source and
 * its raw bytes.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WELROTRA.App.ViewModels
{
    public class GalleryImage
    {
        public GalleryImage(ImageSource source, byte[] bytes)
        {
            GalleryImageSource = source;
            OriginalByteArray = bytes;
            // Every construction gets a fresh id, so the same file loaded twice yields two
            // different ids.
            ImageId = Guid.NewGuid();
        }

        public Guid ImageId { get; set; }

        public byte[] OriginalByteArray { get; set; }

        public ImageSource GalleryImageSource { get; private set; }
    }

    public class GalleryViewModel : BaseViewModel
    {
        #region Private

        private ObservableCollection<GalleryImage> _imageCollection;

        #endregion

        #region Public

        public ObservableCollection<GalleryImage> ImageCollection
        {
            get
            {
                return _imageCollection;
            }

            set
            {
                _imageCollection = value;
                base.UpdateProperty(nameof(ImageCollection));
            }
        }

        #endregion

        public GalleryViewModel()
        {
            ImageCollection = new ObservableCollection<GalleryImage>();
        }

        #region Methods

        public async Task LoadImages()
        {
            try
            {
                // The returned task finishes when the loop ends, and the queued main-thread
                // additions may still be pending at that point.
                await Task.Run(() =>
                {
                    // Emptied first so that repeated loads replace the list instead of appending
                    // to it. The bound collection changes only on the main thread, in this order.
                    Device.BeginInvokeOnMainThread(() => ImageCollection.Clear());

                    foreach (var image in DependencyService.Get<ISaveAndLoad>().LoadAllFilesAsByteArrays(Settings.SelfieFolder))
                    {
                        // The factory opens a new stream over the same bytes on each call, so the
                        // source can be read more than once.
                        var imageSource = ImageSource.FromStream(() => { return (new System.IO.MemoryStream(image)); });
                        Device.BeginInvokeOnMainThread(() => ImageCollection.Add(new GalleryImage(imageSource, image)));
                    }
                });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
