/*
 * Uploads a stored image to the backend as a multipart form post. One lazily created instance owns
 * a single HttpClient whose base address comes from Constants, so the relative request path
 * resolves against it. Image bytes are read through the platform ISaveAndLoad service, and a null
 * or empty path makes the call do nothing.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WELROTRA.App
{
    public class EasyApiService
    {
        HttpClient _httpClient;
        static readonly Lazy<EasyApiService> _lazy = new Lazy<EasyApiService>(() => new EasyApiService());
        public static EasyApiService Instance { get { return _lazy.Value; } }

        private EasyApiService()
        {
            _httpClient = new HttpClient() { BaseAddress = new Uri(Constants.ApplicationURL) };
        }

        public async Task UploadImageAsync(string imagePath)
        {
            if (!string.IsNullOrEmpty(imagePath))
            {
                var data = DependencyService.Get<ISaveAndLoad>().LoadBytes(imagePath);

                var content = new MultipartFormDataContent();
                var imageToUpload = new ByteArrayContent(data);
                imageToUpload.Headers.ContentType = MediaTypeHeaderValue.Parse("multipart/form-data");
                // Each upload gets a fresh GUID file name under the form field "selfie", so
                // repeated uploads never share a name.
                content.Add(imageToUpload, "selfie", Guid.NewGuid() + ".jpg");                

                // The response is not examined, and PostAsync does not throw on an error status,
                // so a rejected upload goes unnoticed here.
                await _httpClient.PostAsync("Data/UploadObservations/YOUR_DATASET_ID?key=YOUR_API_KEY", content);
            }
        } 
    }
}
