/*
 * Persists the user's profile, service tokens and selfie folder as string key-value pairs in the
 * platform settings store. Every property reads and writes straight through CrossSettings.Current,
 * so nothing is cached and a value written anywhere is seen by the next read. Reads return an
 * empty string for keys never written, which is how App treats an empty Email as no signed-up
 * user.
 */
using System;
using System.Collections.Generic;

using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Microsoft.WindowsAzure.MobileServices;

namespace WELROTRA.App
{
    public static class Settings
    {
        /// <summary>
        /// Resolved on each access rather than stored in a field, so the plugin's current instance
        /// is always used.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        #region Setting Constants

        /// <summary>
        /// Resets all twelve properties below to empty strings instead of removing keys; because
        /// getters default to empty, a cleared key and a never-written key read the same. A
        /// property added later is not reset unless it is listed here too.
        /// </summary>
        public static void ClearSettings()
        {
            UserId = string.Empty;
            MobileServiceAuthenticationToken = string.Empty;

            FacebookAuthToken = string.Empty;
            FacebookAuthExpiration = string.Empty;
            FacebookId = string.Empty;

            Email = string.Empty;
            FirstName = string.Empty;
            LastName = string.Empty;
            Gender = string.Empty;
            Locale = string.Empty;
            TimeZone = string.Empty;

            SelfieFolder = string.Empty;
        }

        #endregion

        /// <summary>
        /// Each property uses its own name as its storage key, except Email.
        /// </summary>
        public static string UserId
        {
            get
            {
                return AppSettings.GetValueOrDefault("UserId", string.Empty);
            }
            set
            {
                AppSettings.AddOrUpdateValue("UserId", value);
            }
        }

        public static string SelfieFolder
        {
            get
            {
                return AppSettings.GetValueOrDefault("SelfieFolder", string.Empty);
            }
            set
            {
                AppSettings.AddOrUpdateValue("SelfieFolder", value);
            }
        }

        #region Mobile Service 

        public static string MobileServiceAuthenticationToken
        {
            get
            {
                return AppSettings.GetValueOrDefault("MobileServiceAuthenticationToken", string.Empty);
            }

            set
            {
                AppSettings.AddOrUpdateValue("MobileServiceAuthenticationToken", value);
            }
        }
        #endregion

        #region Facebook

        public static string FacebookAuthToken
        {
            get
            {
                return AppSettings.GetValueOrDefault("FacebookAuthToken", string.Empty);
            }

            set
            {
                AppSettings.AddOrUpdateValue("FacebookAuthToken", value);
            }
        }

        /// <summary>
        /// Kept as a string, so turning it into a time is left to whoever reads it.
        /// </summary>
        public static string FacebookAuthExpiration
        {
            get
            {
                return AppSettings.GetValueOrDefault("FacebookAuthExpiration", string.Empty);
            }

            set
            {
                AppSettings.AddOrUpdateValue("FacebookAuthExpiration", value);
            }
        }

        public static string FacebookId
        {
            get
            {
                return AppSettings.GetValueOrDefault("FacebookId", string.Empty);
            }

            set
            {
                AppSettings.AddOrUpdateValue("FacebookId", value);
            }
        }

        #endregion

        public static string Email
        {
            get
            {
                // Stored under "UserEmail", not "Email"; changing this key would make existing
                // installs read empty and reopen StartPage.
                return AppSettings.GetValueOrDefault("UserEmail", string.Empty);
            }

            set
            {
                AppSettings.AddOrUpdateValue("UserEmail", value);
            }
        }

        public static string FirstName
        {
            get
            {
                return AppSettings.GetValueOrDefault("FirstName", string.Empty);
            }

            set
            {
                AppSettings.AddOrUpdateValue("FirstName", value);
            }
        }

        public static string LastName
        {
            get
            {
                return AppSettings.GetValueOrDefault("LastName", string.Empty);
            }

            set
            {
                AppSettings.AddOrUpdateValue("LastName", value);
            }
        }

        public static string Gender
        {
            get
            {
                return AppSettings.GetValueOrDefault("Gender", string.Empty);
            }

            set
            {
                AppSettings.AddOrUpdateValue("Gender", value);
            }
        }

        public static string Locale
        {
            get
            {
                return AppSettings.GetValueOrDefault("Locale", string.Empty);
            }

            set
            {
                AppSettings.AddOrUpdateValue("Locale", value);
            }
        }

        public static string TimeZone
        {
            get
            {
                return AppSettings.GetValueOrDefault("TimeZone", string.Empty);
            }

            set
            {
                AppSettings.AddOrUpdateValue("TimeZone", value);
            }
        }
    }
}
