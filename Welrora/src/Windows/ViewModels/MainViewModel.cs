/*
 * Main-window view model that wires menu commands to windows, starts the contacts, passwords and
 * files view models, and encrypts and decrypts text and files through the service. Init sets a
 * status message from the session flags, awaits the three child Init calls in order, and then
 * fetches unverified devices. The encrypt methods take recipient keys from the Contacts selection,
 * encrypt through Crypto and register the result on the server on a worker task. The decrypt
 * methods fetch the stored header and open it with the local private key. Failures and recipient
 * lists are reported as tray balloons.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using Welrora.Core;
using Welrora.Windows.Common;
using Welrora.Windows.Common.Service;
using Welrora.Windows.WelroraService;
using Welrora.Windows.Models;
using Welrora.Windows.Properties;
using Welrora.Windows.Windows;

namespace Welrora.Windows.ViewModels
{
	public class MainViewModel : BaseViewModel
	{
		private string _email;
		private string _searchText;
		private string _login;
		private string _message;

		/// <summary>
		/// Replaced as a whole by Init; items then leave it one by one as their DeviceState moves
		/// away from Unverified.
		/// </summary>
		private ObservableCollection<UnverifiedDeviceViewModel> _unverifiedDevices;
		private ContactsViewModel _contacts;
		private PasswordsViewModel _passwords;
		private FilesViewModel _files;

		public MainViewModel()
		{
			ShowProfileCommand = new RelayCommand(ShowProfile);
			LogOutCommand = new RelayCommand(LogOut);
			ExitCommand = new RelayCommand(Exit);
			ShowAboutCommand = new RelayCommand(ShowAbout);
			ShowHelpCommand = new RelayCommand(ShowHelp);
			// The predicate reads App.SessionData each time it is evaluated, so the command
			// follows the current session rather than the state at construction.
			ShowDevicesCommand = new RelayCommand(ShowDevices, () => App.SessionData.IsDeviceVerified);

			Contacts = new ContactsViewModel();
			Passwords = new PasswordsViewModel();
			Files = new FilesViewModel();
		}

		public PasswordsViewModel Passwords
		{
			get { return _passwords; }
			set
			{
				_passwords = value;
				OnPropertyChanged();
			}
		}

		public ContactsViewModel Contacts
		{
			get { return _contacts; }
			set
			{
				_contacts = value;
				OnPropertyChanged();
			}
		}

		public FilesViewModel Files
		{
			get { return _files; }
			set
			{
				_files = value;
				OnPropertyChanged();
			}
		}

		#region Commands

		private void ShowHelp()
		{
			System.Diagnostics.Process.Start("https://support.example");
		}

		private void ShowAbout()
		{
			App.Managers.WindowsManager.Show<AboutWindow>();
		}

		private void Exit()
		{
			Application.Current.Shutdown();
		}

		private void LogOut()
		{
			App.Login();
		}

		private void ShowProfile()
		{
			App.Managers.WindowsManager.ShowDialog<ProfileWindow>();
		}

		private void ShowDevices()
		{
			App.Managers.WindowsManager.ShowDialog<DevicesWindow>();
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Because this is async void, callers cannot await it; IsBusy is the only progress signal,
		/// and it covers the child inits but not the device fetch.
		/// </summary>
		public async void Init()
		{
			IsBusy = true;

			Email = Settings.Default.Email;
			Login = Settings.Default.Login;

			// Account verification is checked first, so an account and device that are both
			// unverified show only the account message.
			if (!App.SessionData.IsVerified)
				Message = Application.Current.FindResource("Main_Message_YourAccountNotVerified").ToString();
			else if (!App.SessionData.IsDeviceVerified)
				Message = Application.Current.FindResource("Main_Message_YourDeviceNotVerified").ToString();
			else
				Message = null;

			// Each child init is awaited before the next starts, so Passwords begins only after
			// Contacts has finished.
			await Contacts.Init();
			await Passwords.Init();
			await Files.Init();

			IsBusy = false;

			// Devices are fetched only when both flags are true; otherwise UnverifiedDevices keeps
			// its previous value, which starts as null.
			if (App.SessionData.IsDeviceVerified && App.SessionData.IsVerified)
			{
				UnverifiedDevices = await LoadUnverifiedDevices();
				// LoadUnverifiedDevices returns null both on a server error and on an empty list.
				if (UnverifiedDevices != null)
					foreach (UnverifiedDeviceViewModel device in UnverifiedDevices)
						device.PropertyChanged += device_PropertyChanged;
			}
		}

		/// <summary>
		/// Drops a device from the list once its DeviceState changes to any value other than
		/// Unverified.
		/// </summary>
		void device_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "DeviceState")
			{
				var device = (UnverifiedDeviceViewModel)sender;
				if (device.DeviceState != DeviceState.Unverified)
					UnverifiedDevices.Remove(device);
			}
		}

		/// <summary>
		/// Runs the blocking service call on a task-factory task. With three devices returned the
		/// result holds three view models; with zero or an error it is null rather than an empty
		/// collection.
		/// </summary>
		private static Task<ObservableCollection<UnverifiedDeviceViewModel>> LoadUnverifiedDevices()
		{
			return Task.Factory.StartNew(() =>
												{
													var response = App.Service.GetUnverifiedDevices(App.SessionData.Email, App.SessionData.Password);
													if (response.Error == null && response.Response.Length > 0)
														return new ObservableCollection<UnverifiedDeviceViewModel>(
																response.Response.Select(x => new UnverifiedDeviceViewModel
																	{ DeviceId = x.Id, DeviceName = x.Name, Key = x.Key, DeviceState = x.State}));
													return null;
												});
		}

		#endregion

		#region Properties

		public string Message
		{
			get { return _message; }
			set
			{
				if (value == _message) return;
				_message = value;
				OnPropertyChanged();
			}
		}

		public RelayCommand ShowHelpCommand { get; private set; }
		public RelayCommand ShowAboutCommand { get; private set; }
		public RelayCommand ShowProfileCommand { get; private set; }
		public RelayCommand ShowDevicesCommand { get; private set; }

		public RelayCommand LogOutCommand { get; private set; }
		public RelayCommand ExitCommand { get; private set; }

		public string Email
		{
			get { return _email; }
			set
			{
				if (value == _email) return;
				_email = value;
				OnPropertyChanged();
			}
		}

		public string Login
		{
			get { return _login; }
			set
			{
				if (value == _login) return;
				_login = value;
				OnPropertyChanged();
			}
		}

		public string SearchText
		{
			get { return _searchText; }
			set
			{
				if (value == _searchText) return;
				_searchText = value;
				OnPropertyChanged();
			}
		}

		public ObservableCollection<UnverifiedDeviceViewModel> UnverifiedDevices
		{
			get { return _unverifiedDevices; }
			set
			{
				if (Equals(value, _unverifiedDevices)) return;
				_unverifiedDevices = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// A SearchText change awaits Contacts.Search before the base notification is raised, so
		/// the binding hears about it only after the search completes. Other properties reach the
		/// base call without any await.
		/// </summary>
		protected override async void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			if (propertyName == "SearchText")
				await Contacts.Search(SearchText);

			base.OnPropertyChanged(propertyName);
		}
		#endregion

		#region Privve Methods

		/// <summary>
		/// On a server error this shows an error balloon and returns null. On success both values
		/// of the result are the string the server returned, and the recipient balloon is shown.
		/// </summary>
		public async Task<EncryptedMessage<string>> EncryptAndRegisterMessage(string text)
		{
			EncryptedMessage<string> result = null;

			var publicKeys = GetPublicKeys();

			var encrypted = Crypto.Encrypt(text, publicKeys);

			// The service call blocks, so it runs on a task to keep the UI thread free.
			var registerResponse = await Task<ServerResponse<string>>.Factory.StartNew(() => App.Service.RegisterMessage(App.SessionData.Email, App.SessionData.Password, encrypted, MessageType.Text));

			if (registerResponse.Error != null)
				ShowBalloonMessageNotEncryptedError("GeneralMessage_ServerNotFound");
			else
			{
				ShowEncrypedForMessage();
				result = new EncryptedMessage<string>(registerResponse.Response, registerResponse.Response);
			}

			return result;
		}

		/// <summary>
		/// Re-encrypts the caller's bytes using the header stored on the server and the local
		/// private key, and keys the result by the same messageId. A server error or a missing
		/// message gives a balloon and null.
		/// </summary>
		public async Task<EncryptedMessage<byte[]>> RecryptFile(string messageId, byte[] message)
		{
			EncryptedMessage<byte []> result = null;
			var getMessageResponse = await Task.Factory.StartNew(
					() => App.Service.GetMessage(messageId));

			if (getMessageResponse.Error != null)
				ShowBalloonMessageNotDencryptedError("TrayIcon_Message_ServerNotFound");
			else if (getMessageResponse.Response == null)
				ShowBalloonMessageNotDencryptedError("TrayIcon_Message_MessageNotFound");
			else
			{
				var encrypted = Crypto.Recrypt(message, getMessageResponse.Response.Header, App.Storage.Keys.LocalKeys.Private);

				result = new EncryptedMessage<byte[]>(messageId, encrypted.Body);
			}

			return result;
		}

		/// <summary>
		/// The encrypted body is kept locally and returned under the server-assigned id, while only
		/// the rest of the encrypted data is registered.
		/// </summary>
		public async Task<EncryptedMessage<byte[]>> EncryptAndRegisterFile(byte[] message, string messageName)
		{
			EncryptedMessage<byte[]> result = null;

			var publicKeys = GetPublicKeys();

			var encrypted = Crypto.Encrypt(message, publicKeys);
			var encryptedMessage = encrypted.Body;
			// Clearing Body keeps the file contents out of the registration request.
			encrypted.Body = null;

			var registerResponse = await Task<ServerResponse<string>>.Factory
				.StartNew(() => App.Service.RegisterMessage(App.SessionData.Email, App.SessionData.Password, encrypted, MessageType.File, messageName));

			if (registerResponse.Error != null)
				ShowBalloonMessageNotEncryptedError("GeneralMessage_ServerNotFound");
			else
			{
				ShowEncrypedForMessage();
				result = new EncryptedMessage<byte[]>(registerResponse.Response, encryptedMessage);
			}

			return result;
		}

		/// <summary>
		/// Maps device ids to public keys in this order: the user's own devices, then the current
		/// device if absent, then either the server key or every selected contact's devices.
		/// Dictionary.Add throws on a repeated id, for example a device listed both under MyContact
		/// and a selected contact.
		/// </summary>
		private Dictionary<Guid, byte[]> GetPublicKeys()
		{
			var res = new Dictionary<Guid, byte[]>();

			foreach (ContactDeviceInfo userPublicKey in Contacts.MyContact.Devices) 
				res.Add(userPublicKey.Id, userPublicKey.Key);

			//Encrypt for me
			if (Contacts.MyContact.Devices.All(x => x.Id != App.SessionData.DeviceId))
				res.Add(App.SessionData.DeviceId, App.Storage.Keys.LocalKeys.Public);

			// With AnyUser set, the server key under the fixed AnyUser id takes the place of all
			// per-contact keys.
			if (Contacts.AnyUser)
				res.Add(Constants.Id.AnyUser, App.Storage.Keys.ServerPublicKey);
			else
				foreach (var contact in Contacts.SelectedContacts)
					foreach (ContactDeviceInfo contactDevice in contact.Devices)
						res.Add(contactDevice.Id, contactDevice.Key);
			return res;
		}

		/// <summary>
		/// AnyUser and AllContacts are checked independently, so both entries can appear.
		/// Individual contacts are listed only when AllContacts is off.
		/// </summary>
		public void ShowEncrypedForMessage()
		{
			var lst = new List<ContactViewModel>();
			if (Contacts.AnyUser)
				lst.Add(new ContactViewModel { Title = Application.Current.FindResource("Main_AnyUser").ToString(), Image = new BitmapImage(new Uri("../../Images/Any_people.png", UriKind.Relative)) });
			if (Contacts.AllContacts)
				lst.Add(new ContactViewModel { Title = Application.Current.FindResource("Main_AllContacts").ToString(), Image = new BitmapImage(new Uri("../../Images/All_contacts.png", UriKind.Relative)) });
			else
				foreach (ContactViewModel contact in Contacts.SelectedContacts)
					lst.Add(contact);

			// An empty list means only the user's own keys were used.
			if (lst.Count == 0)
			{
				ShowBalloonMessagetEncryptedMessage("TrayIcon_Message_EncrypedForYouOnly");
				return;
			}

			// With five entries the list itself is shown; with seven, only the first five go
			// through Take. The cast picks the object overload instead of the string one.
			ShowBalloonMessagetEncryptedMessage(lst.Count < 6 ? (object)lst : lst.Take(5));
		}

		/// <summary>
		/// The header comes from the server and the body from the caller, and they are decrypted
		/// with the local private key. The result is null after a server error or a missing
		/// message.
		/// </summary>
		public async Task<byte[]> DecryptFile(string messageId, byte[] body)
		{
			byte[] result = null;
			var serverMessage = await Task.Factory.StartNew(
				() => App.Service.GetMessage(messageId));


			if (serverMessage.Error != null)
				ShowBalloonMessageNotDencryptedError("TrayIcon_Message_ServerNotFound");
			else if (serverMessage.Response == null)
				ShowBalloonMessageNotDencryptedError("TrayIcon_Message_MessageNotFound");
			else
			{
				result = Crypto.Dencrypt<byte[]>(new CryptedData(serverMessage.Response.Header, body), App.Storage.Keys.LocalKeys.Private);
			}

			return result;
		}

		/// <summary>
		/// Both the header and the body come from the server. If local decryption yields null, the
		/// server is asked to read the message, and its reply code decides between an error balloon
		/// and the returned text.
		/// </summary>
		public async Task<string> DecryptMessage(string messageId)
		{
			string result = null;
			//load from server
			var serverMessage = await Task.Factory.StartNew(
				() => App.Service.GetMessage(messageId));

			if (serverMessage.Error != null)
				ShowBalloonMessageNotDencryptedError("TrayIcon_Message_ServerNotFound");
			else if(serverMessage.Response == null)
				ShowBalloonMessageNotDencryptedError("TrayIcon_Message_MessageNotFound");
			else
			{
				//try dencrypt
				result = Crypto.Dencrypt<string>(new CryptedData(serverMessage.Response.Header, serverMessage.Response.Body), App.Storage.Keys.LocalKeys.Private);
				// A null result is treated as the message not being addressed to this device's
				// key.
				if(result == null)
				{
					//if not ok mark on server as readed
					var readMessageResult = await Task.Factory.StartNew(() => App.Service.ReadMessage(messageId));
					if (readMessageResult.Error != null)
						ShowBalloonMessageNotDencryptedError("TrayIcon_Message_ServerNotFound");
					else if (readMessageResult.Response.Code == ReadMessageCode.ReadedBefore)
						ShowBalloonMessageNotDencryptedError("TrayIcon_Message_MessageReadedBefore");
					else if (readMessageResult.Response.Code == ReadMessageCode.Error)
						ShowBalloonMessageNotDencryptedError("TrayIcon_Message_MessageNotForCurrentUser");
					else
						result = readMessageResult.Response.Message;
				}
			}

			return result;
		}

		/// <summary>
		/// The balloon title is fixed and the body is looked up by key; FindResource throws if
		/// either key is missing.
		/// </summary>
		private void ShowBalloonMessageNotDencryptedError(string messageResourceKey)
		{
			App.Managers.WindowsManager.NotifyIcon.ShowError(Application.Current.FindResource("TrayIcon_Message_MessageNotDencrypted").ToString(),
																		  Application.Current.FindResource(messageResourceKey).ToString());
		}

		internal void ShowBalloonMessageNotEncryptedError(string messageResourceKey)
		{
			App.Managers.WindowsManager.NotifyIcon.ShowError(Application.Current.FindResource("TrayIcon_Message_MessageNotEncrypted").ToString(),
															 Application.Current.FindResource(messageResourceKey).ToString());
		}

		private void ShowBalloonMessagetEncryptedMessage(string messageResourceKey)
		{
			App.Managers.WindowsManager.NotifyIcon.ShowMessage(Application.Current.FindResource("TrayIcon_Message_AvailableToUsers").ToString(),
															   Application.Current.FindResource(messageResourceKey).ToString());
		}

		/// <summary>
		/// Passes the content object through unchanged, so the tray can show a list of contacts
		/// instead of text.
		/// </summary>
		private void ShowBalloonMessagetEncryptedMessage(object content)
		{
			App.Managers.WindowsManager.NotifyIcon.ShowMessage(Application.Current.FindResource("TrayIcon_Message_AvailableToUsers").ToString(),
															   content);
		}

		#endregion
	}
}
