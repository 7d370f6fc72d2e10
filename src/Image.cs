/*
 * Models a stored image record for the mobile service, carrying image data, owner and capture time
 * as strings under lowercase JSON names. The Version, CreatedAt and UpdatedAt fields are marked
 * with the service's system-property attributes, so the service fills them rather than the app.
 * GetDateTimeTaken turns the string capture time into a local DateTime and falls back to CreatedAt
 * when none is stored.
 */
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace WELROTRA.App.Models
{
    public class Image
    {
        string id;
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        string imageData;
        [JsonProperty(PropertyName = "imageData")]
        public string ImageData
        {
            get { return imageData; }
            set { imageData = value; }
        }

        string userId;
        [JsonProperty(PropertyName = "userId")]
        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        string dateTimeTaken;
        [JsonProperty(PropertyName = "dateTimeTaken")]
        public string DateTimeTaken
        {
            get { return dateTimeTaken; }
            set { dateTimeTaken = value; }
        }

        [Version]
        public string Version { get; set; }

        [CreatedAt]
        public DateTime CreatedAt { get; set; }

        [UpdatedAt]
        public DateTime UpdatedAt { get; set; }

        /// <summary>
        /// An empty capture time returns CreatedAt, but a nonempty one that fails to parse returns
        /// the current time instead.
        /// </summary>
        public DateTime GetDateTimeTaken()
        {
            DateTime dt;
            if (string.IsNullOrEmpty(DateTimeTaken) == false)
            {
                try
                {
                    dt = DateTime.Parse(DateTimeTaken, CultureInfo.InvariantCulture);
                    // A string without an offset parses as Unspecified, which ToLocalTime treats
                    // as UTC and shifts; one with an offset already parses as local and is left
                    // unchanged.
                    dt = dt.ToLocalTime();
                }
                catch
                {
                    dt = DateTime.Now;
                }
            }
            else
            {
                return CreatedAt;
            }
            return dt;
        }
    }
}
