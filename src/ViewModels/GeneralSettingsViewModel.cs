/*
 * Copies the stored profile settings into bindable properties on construction and writes all five
 * back to the stored settings when Save is called. Edits stay in this object until Save runs. The
 * gender and time zone setters accept only certain inputs and ignore the rest, keeping the
 * previous value.
 */
using System;
using WELROTRA.App.Models;
namespace WELROTRA.App.ViewModels
{
    public class GeneralSettingsViewModel : BaseViewModel
    {
        #region Private

        private string _email;
        private string _firstName;
        private string _lastName;
        private string _gender;
        private string _timeZone;

        #endregion
        #region Public

        public GeneralSettingsViewModel()
        {
            // Empty or missing stored values are skipped, so the matching field stays null rather
            // than holding an empty string.
            if(!string.IsNullOrEmpty(Settings.Email))
            {
                EmailAddress = Settings.Email;
            }

            if (!string.IsNullOrEmpty(Settings.FirstName))
            {
                FirstName = Settings.FirstName;
            }

            if (!string.IsNullOrEmpty(Settings.LastName))
            {
                LastName = Settings.LastName;
            }

            if (!string.IsNullOrEmpty(Settings.Gender))
            {
                Gender = Settings.Gender;
            }

            if (!string.IsNullOrEmpty(Settings.TimeZone))
            {
                TimeZone = Settings.TimeZone;
            }
        }

        /// <summary>
        /// Writes every property as it stands, including ones still null because nothing was stored
        /// or entered.
        /// </summary>
        public void Save()
        {
            Settings.Email = EmailAddress;
            Settings.FirstName = FirstName;
            Settings.LastName = LastName;
            Settings.Gender = Gender;
            Settings.TimeZone = TimeZone;
        }

        public string EmailAddress
        {
            get
            {
                return _email;
            }

            set
            {
                _email = value;
                UpdateProperty(nameof(EmailAddress));
            }
        }

        public string FirstName
        {
            get
            {
                return _firstName;
            }

            set
            {
                _firstName = value;
                UpdateProperty(nameof(FirstName));
            }
        }

        public string LastName
        {
            get
            {
                return _lastName;
            }

            set
            {
                _lastName = value;
                UpdateProperty(nameof(LastName));
            }
        }

        public string Gender
        {
            get
            {
                return _gender;
            }

            set
            {
                // Any other value, including null or other casing such as "male", is dropped
                // without notice and raises no change.
                if(value == "Male" || value == "Female")
                {
                    _gender = value;
                    UpdateProperty(nameof(Gender));
                }
            }
        }

        public string TimeZone
        {
            get
            {
                return _timeZone;
            }

            set
            {
                int i; 
                // Non-numeric input is ignored, and numeric input is stored normalized, so "+05"
                // becomes "5"; a stored time zone loaded by the constructor passes through this
                // too.
                if(int.TryParse(value, out i))
                {
                    _timeZone = i.ToString();
                    UpdateProperty(nameof(TimeZone));
                }
            }
        }
        #endregion
    }

}
