/*
 * Drives the login screen. Init reads the email, both flags and a stored password hash from user
 * settings, and on the first call it may log in automatically. Enter runs the service login in a
 * separate task; on success it saves settings, fills App.SessionData, loads keys and sends the
 * local public key. It raises Logined unless the server rejects the device. LoginOnStartup and
 * RememberPassword are linked, and OnPropertyChanged saves every change to them at once.
 * SetPassword keeps only a hash of the typed password, never the text.
 */
using Welrora.Core;
using Welrora.Core.Extensions;
using Welrora.Windows.Common;
using Welrora.Windows.WelroraService;
using Welrora.Windows.Properties;
using Welrora.Windows.Utilities;
using System;
using System.Threading.Tasks;
using System.Windows;
using Welrora.Windows.Common.Service;

namespace Welrora.Windows.ViewModels
{
    using System.Security.Principal;


    public class LoginViewModel : BaseViewModel
    {
        #region Fields
        /// <summary>
        /// Raised only after a successful login whose device the server did not reject.
        /// </summary>
        public event EventHandler<LoginedEventArgs> Logined;

        private string _email;

        private byte[] _passwordHash;

        private bool _loginOnStartup;

        private string _message;

        private bool _rememberPassword;

        /// <summary>
        /// True until the first Init finishes, so later Init calls skip the automatic login.
        /// </summary>
        private bool _first;
        #endregion

        #region Constructor
        public LoginViewModel()
        {
            this._first = true;
            // Enter can run only with a valid email and a non-null hash. OnPropertyChanged
            // re-evaluates this whenever either value changes.
            this.EnterCommand = new RelayCommand(
                    () =>
                    {
                        this.Enter();
                    },
                    () => (Validator.Email(this.Email) == ValidationResult.Valid) && this.PasswordHash != null
            );
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Callers cannot await this method, so an automatic login it starts keeps running after
        /// Init has returned to them.
        /// </summary>
        public async void Init()
        {
            this.Email = Settings.Default.Email;
            // Order matters. If the stored values are LoginOnStartup true and RememberPassword
            // false, the first line forces RememberPassword to true. The next line then sets it
            // back to false, which clears LoginOnStartup again.
            this.LoginOnStartup = Settings.Default.LoginOnStartup;
            this.RememberPassword = Settings.Default.RememberPassword;

            if (this.RememberPassword)
            {
                // An empty stored string leaves the current hash as it is.
                if (!string.IsNullOrEmpty(Settings.Default.Password))
                {
                    try
                    {
                        // Any failure to decode or unprotect the stored value is swallowed. The
                        // hash stays unchanged, and the user must type the password.
                        var data = Convert.FromBase64String(Settings.Default.Password);
                        this.PasswordHash = Dpapi.Unprotect(data);
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // Without a remembered password, any hash already held is dropped, so EnterCommand
                // stays disabled until a password is typed.
                this.PasswordHash = null;
            }

            if (this._first)
            {
                // Automatic login needs all three: the flag, a non-empty stored email and a hash
                // recovered above. The email format is not checked here.
                if (this.LoginOnStartup && !string.IsNullOrEmpty(this.Email) && this.PasswordHash != null)
                {
                    await this.Enter();
                }
                this._first = false;
            }
        }

        private async Task Enter()
        {
            this.Message = null;
            this.IsBusy = true;

            // The blocking service call runs inside a task started by Task.Factory.StartNew. The
            // await resumes on the captured context, so the property writes below happen there.
            var response = await Task<ServerResponse<LoginResult>>
                .Factory
                .StartNew(() => this.Login());

            // A non-null Error is shown as server-not-found; otherwise the result code decides the
            // outcome.
            if (response.Error == null)
            {
                // ResultCode is tested as flags. Success can come together with NotVerified and
                // LoginRequired, and both are read below.
                if ((response.Response.ResultCode & LoginResultCode.Success) == LoginResultCode.Success)
                {
                    if (this.RememberPassword)
                    {
                        // The hash is protected and then Base64-encoded, the reverse of the
                        // decoding in Init.
                        var password = Dpapi.Protect(this.PasswordHash);

                        Settings.Default.Password = password.GetBase64();
                    }
                    else
                    {
                        Settings.Default.Password = string.Empty;
                    }

                    Settings.Default.Email = Email;
                    Settings.Default.Login = response.Response.Login;

                    var isVerified = response.Response.ResultCode.HasFlag(LoginResultCode.NotVerified) == false;

                    // Saved before the device step, so the email, login and password persist even
                    // if that step then fails.
                    Settings.Default.Save();

                    App.SessionData.UserId = response.Response.Id;
                    App.SessionData.Email = this.Email;
                    App.SessionData.Login = response.Response.Login;
                    App.SessionData.Password = this.PasswordHash;
                    App.SessionData.IsVerified = isVerified;
                    App.SessionData.Entropy = response.Response.Entropy;
                    // Keys load only after SessionData is filled. UpdatePublicKey reads the local
                    // public key from them, so it must come after this line.
                    await App.Storage.Keys.Load();

                    var deviceResult = await Task<ServerResponse<DeviceDto>>
                       .Factory
                       .StartNew(() => this.UpdatePublicKey());

                    if (deviceResult.Error == null)
                    {
                        // A reply with no error but no device is shown as a server error.
                        if (deviceResult.Response == null)
                        {
                            this.Message = (string)Application.Current.FindResource("Login_Message_ServerError");
                        }
                        else
                        {
                            // A rejected device clears the remembered password in memory and in
                            // settings, turns off both flags, and does not raise Logined.
                            if (deviceResult.Response.State == DeviceState.Rejected)
                            {
                                this.PasswordHash = null;
                                this.RememberPassword = false;
                                this.LoginOnStartup = false;

                                await App.Storage.Keys.Update();

                                Settings.Default.Password = string.Empty;
                                Settings.Default.LoginOnStartup = false;
                                Settings.Default.RememberPassword = false;
                                Settings.Default.Save();

                            }
                            else
                            {
                                App.SessionData.DeviceId = deviceResult.Response.Id;
                                // Logined fires for verified and unverified devices alike;
                                // IsDeviceVerified tells the two apart.
                                App.SessionData.IsDeviceVerified = deviceResult.Response.State == DeviceState.Verified;
                                // Copying the delegate first means a subscriber that unsubscribes
                                // between the null check and the call does not cause a null
                                // invocation.
                                var handler = this.Logined;
                                if (handler != null)
                                {
                                    handler(this, new LoginedEventArgs()
                                    {
                                        NeedUpdateLogin = response.Response.ResultCode.HasFlag(LoginResultCode.LoginRequired)
                                    });
                                }
                            }
                        }
                    }
                    else
                    {
                        this.Message = (string)Application.Current.FindResource("GeneralMessage_ServerNotFound");
                    }
                }
                else
                {
                    // Only the exact ServerError code gets its own message; every other failure
                    // code shows the generic login error.
                    if (response.Response.ResultCode == LoginResultCode.ServerError)
                    {
                        this.Message = (string)Application.Current.FindResource("Login_Message_ServerError");
                    }
                    else
                    {
                        this.Message = (string)Application.Current.FindResource("Login_Message_LoginError");
                    }
                }
            }
            else
            {
                this.Message = (string)Application.Current.FindResource("GeneralMessage_ServerNotFound");
            }

            // Reached after every branch above, so IsBusy is cleared after errors as well as after
            // success.
            this.IsBusy = false;
        }
        #endregion

        #region Properties
        public string Message
        {
            get { return this._message; }
            set
            {
                if (value == this._message) return;
                this._message = value;
                this.OnPropertyChanged("Message");
            }
        }

        public bool LoginOnStartup
        {
            get { return this._loginOnStartup; }
            set
            {
                // The early return on an unchanged value keeps this setter and RememberPassword
                // from calling each other endlessly.
                if (value.Equals(this._loginOnStartup)) return;
                this._loginOnStartup = value;

                if (this._loginOnStartup)
                {
                    // Enabling automatic login requires a remembered password. RememberPassword's
                    // setter calls back here only when it is turned off, so no loop occurs.
                    this.RememberPassword = true;
                }

                this.OnPropertyChanged("LoginOnStartup");
            }
        }

        public bool RememberPassword
        {
            get { return this._rememberPassword; }
            set
            {
                if (value.Equals(this._rememberPassword)) return;
                this._rememberPassword = value;

                if (!this._rememberPassword)
                {
                    // Reverse link: without a remembered password, automatic login is turned off.
                    this.LoginOnStartup = false;
                }

                this.OnPropertyChanged("RememberPassword");
            }
        }

        public string Email
        {
            get
            {
                return this._email;
            }
            set
            {
                if (value == this._email) return;
                this._email = value;
                this.OnPropertyChanged("Email");
            }
        }

        public byte[] PasswordHash
        {
            get
            {
                return this._passwordHash;
            }
            set
            {
                // Compares array references, so a new array with identical bytes still counts as a
                // change and raises notifications.
                if (value == this._passwordHash) return;
                this._passwordHash = value;
                this.OnPropertyChanged("PasswordHash");
            }
        }
        #endregion

        #region Commands
        public RelayCommand EnterCommand
        {
            get;
            private set;
        }
        #endregion

        protected override void OnPropertyChanged(string propertyName)
        {
            if (propertyName == "Email" || propertyName == "PasswordHash")
            {
                if (this.EnterCommand != null)
                {
                    this.EnterCommand.RaiseCanExecuteChanged();
                }
            }
            // Each change to either flag is saved immediately, including a change cascaded from
            // the other setter, so one toggle can save settings twice.
            if (propertyName == "LoginOnStartup" || propertyName == "RememberPassword")
            {
                switch (propertyName)
                {
                    case "LoginOnStartup":
                        Settings.Default.LoginOnStartup = this.LoginOnStartup;
                        break;
                    case "RememberPassword":
                        Settings.Default.RememberPassword = this.RememberPassword;
                        break;
                }

                Settings.Default.Save();
            }

            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Whitespace is trimmed first. A password that fails Validator.Password clears the hash,
        /// which disables EnterCommand.
        /// </summary>
        public void SetPassword(string password)
        {
            password = password.Trim();

            if (Validator.Password(password) == ValidationResult.Valid)
            {
                this.PasswordHash = Crypto.GetHash(password);
            }
            else
            {
                this.PasswordHash = null;
            }
        }

        #region Private Methods
        private ServerResponse<LoginResult> Login()
        {
            // Sends the hash with a fixed language code.
            return App.Service.Login(
                this.Email,
                this.PasswordHash,
                "en");
        }

        private ServerResponse<DeviceDto> UpdatePublicKey()
        {
            // Sends the current Windows account name along with the local public key loaded in
            // Enter.
            return App.Service.UpdatePublicKey(
                       this.Email,
                       this.PasswordHash,
                       App.Storage.Keys.LocalKeys.Public,
                       WindowsIdentity.GetCurrent().Name);
        }
        #endregion
    }

    public class LoginedEventArgs : EventArgs
    {
        /// <summary>
        /// True when the login result carried the LoginRequired flag.
        /// </summary>
        public bool NeedUpdateLogin { get; set; }
    }

}
