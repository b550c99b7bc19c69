/*
 * Edits the user's public login, called Login, and saves it. Init fills the form from Settings.
 * When no login has been saved, it proposes the part of the email before "@" and shows the
 * Profile_LoginUsed message. SaveCommand can run only while Login is non-empty, and the
 * OnPropertyChanged override re-evaluates that rule on each Login change. Save calls the server
 * only when the login really changed. On success it updates the session, Settings and the key
 * store, then raises ProfileChanged.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Welrora.Windows.Common;
using Welrora.Windows.Common.Service;
using Welrora.Windows.Properties;

namespace Welrora.Windows.ViewModels
{
    public class ProfileViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised after a save succeeds or when the login is unchanged; it is not raised when the
        /// server reports an error or rejects the login.
        /// </summary>
        public event EventHandler ProfileChanged;

        private string _email;
        private string _message;
        private string _login;

        public ProfileViewModel()
        {
            SaveCommand = new RelayCommand(
                () => Save(),
                () => !string.IsNullOrEmpty(Login));
        }

        /// <summary>
        /// The Settings login is used as it is; the email-derived value is used only when none is
        /// stored.
        /// </summary>
        public async void Init()
        {
            this.Email = Settings.Default.Email;

            if (string.IsNullOrEmpty(Settings.Default.Login))
            {
                this.Message = (string)Application.Current.FindResource("Profile_LoginUsed");
                this.Login = GetLogin(this.Email);
            }
            else
            {
                this.Message = null;
                this.Login = Settings.Default.Login;
            }
        }

        /// <summary>
        /// IsBusy is true for the whole call and Message is cleared first, so only this attempt's
        /// result is shown.
        /// </summary>
        private async Task Save()
        {
            this.Message = null;
            this.IsBusy = true;

            // The comparison ignores case, so changing "Abc" to "abc" skips the server and only
            // raises ProfileChanged.
            if (string.Compare(this.Login, Settings.Default.Login, StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (ProfileChanged != null)
                {
                    this.ProfileChanged(this, new EventArgs());
                }
            }
            else
            {
                // SaveLogin runs on a worker task; the await resumes on the calling context, so
                // the properties below are set from there.
                var answer = await Task<ServerResponse<bool>>.Factory.StartNew(() => App.Service.SaveLogin(
                    App.SessionData.Email,
                    App.SessionData.Password,
                    this.Login)
                );

                // A transport or server error is checked before Response, and it shows the
                // not-found message instead of the login-taken one.
                if (answer.Error != null)
                {
                    this.Message = (string)Application.Current.FindResource("GeneralMessage_ServerNotFound");
                }
                else
                {
                    if (answer.Response)
                    {
                        // The session and Settings both take the new login before the keys are
                        // saved.
                        App.SessionData.Login = this.Login;
                        Settings.Default.Login = this.Login;
                        Settings.Default.Save();
                        // The key pair was stored under the login of the sign-in; the next
                        // sign-in looks it up under the new name.
                        await App.Storage.Keys.Save();

                        if (ProfileChanged != null)
                        {
                            this.ProfileChanged(this, new EventArgs());
                        }
                    }
                    else
                    {
                        // A false response means the server refused the name, and the user sees
                        // the same message Init shows.
                        this.Message = (string)Application.Current.FindResource("Profile_LoginUsed");
                    }
                }
            }

            this.IsBusy = false;
        }

        public string Message
        {
            get 
            { 
                return _message; 
            }
            set
            {
                if (value == _message)
                    return;

                _message = value;
                OnPropertyChanged("Message");
            }
        }

        public string Email
        {
            get 
            { 
                return _email; 
            }
            set 
            {
                if (value == _email)
                    return;

                _email = value;
                OnPropertyChanged("Email");
            }
        }

        /// <summary>
        /// Public name. Default - email
        /// </summary>
        public string Login
        {
            get
            {
                return _login;
            }

            set
            {
                if (value == _login)
                    return;

                _login = value;
                OnPropertyChanged("Login");
            }
        }

        public RelayCommand SaveCommand { get; private set; }

        protected override void OnPropertyChanged(string propertyName)
        {
            // The null check covers calls made before the constructor has assigned SaveCommand.
            if (propertyName == "Login" && this.SaveCommand != null)
            {
                this.SaveCommand.RaiseCanExecuteChanged();
            }

            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Takes the text before the first "@", for example "abc@def" gives "abc"; a string with no
        /// "@" is returned whole.
        /// </summary>
        private string GetLogin(string email)
        {
            if (email.Contains("@"))
            {
                return email.Substring(0, email.IndexOf("@", StringComparison.Ordinal));
            }
            else
            {
                return email;
            }
        }
    }
}
