/*
 * Lists the stored passwords, meaning messages of MessageType.Password, split into Private and
 * Public rows. Init merges the server's changes since the last sync into local storage, decrypting
 * each body with this device's private key, and then rebuilds both lists. A row moves from Hiden
 * to EnterPassword, and then to Normal once the user's password is checked again; only one row at
 * a time shows an editor. Save encrypts again with the message's existing session key and sends
 * headers only when the members changed. Delete removes the password from the server first, then
 * from storage and the lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using Welrora.Core;
using Welrora.Core.Extensions;
using Welrora.Windows.Common;
using Welrora.Windows.Common.Service;
using Welrora.Windows.Models;
using Welrora.Windows.Properties;
using Welrora.Windows.Windows;

namespace Welrora.Windows.ViewModels
{
	/// <summary>
	/// Stored passwords: messages of MessageType.Password whose alias is the name and whose body
	/// holds the login and the password. Rows open hidden and show their values only after the
	/// Welrora password is typed again.
	/// </summary>
	public class PasswordsViewModel : BaseViewModel
	{
		/// <summary>
		/// Keys of the dictionary encrypted as each message body. GetSecret writes them and
		/// LoadPasswords reads them, so renaming them makes existing messages unreadable.
		/// </summary>
		private const string LoginKey = "login";
		private const string PasswordKey = "password";

		/// <summary>
		/// Every row; Show walks it to hide the other rows. Public and Private split the same rows.
		/// </summary>
		private List<PasswordViewModel> _passwords;
		private ObservableCollection<PasswordViewModel> _public;
		private ObservableCollection<PasswordViewModel> _private;

		public PasswordsViewModel()
		{
			ShowEnterPasswordCommand = new RelayCommand<PasswordViewModel>(ShowEnterPassword);
			CheckPasswordCommand = new RelayCommand<PasswordBox>(CheckPassword);
			ShowNameCommand = new RelayCommand<PasswordViewModel>(x => Show(x, PasswordViewModel.VisualState.ShowName));
			ShowLoginCommand = new RelayCommand<PasswordViewModel>(x => Show(x, PasswordViewModel.VisualState.ShowLogin));
			ShowPasswordCommand = new RelayCommand<PasswordViewModel>(x => Show(x, PasswordViewModel.VisualState.ShowPassword));
			ShowMembersCommand = new RelayCommand<PasswordViewModel>(x => Show(x, PasswordViewModel.VisualState.ShowMembers));
			SaveCommand = new RelayCommand<PasswordViewModel>(Save);
			DeleteCommand = new RelayCommand<PasswordViewModel>(Delete);
			AddCommand = new RelayCommand(Add);
		}

		public ObservableCollection<PasswordViewModel> Public
		{
			get { return _public; }
			set
			{
				_public = value;
				OnPropertyChanged(nameof(Public));
			}
		}

		public ObservableCollection<PasswordViewModel> Private
		{
			get { return _private; }
			set
			{
				_private = value;
				OnPropertyChanged(nameof(Private));
			}
		}

		public RelayCommand<PasswordViewModel> ShowEnterPasswordCommand { get; private set; }
		public RelayCommand<PasswordBox> CheckPasswordCommand { get; private set; }
		public RelayCommand<PasswordViewModel> ShowNameCommand { get; private set; }
		public RelayCommand<PasswordViewModel> ShowLoginCommand { get; private set; }
		public RelayCommand<PasswordViewModel> ShowPasswordCommand { get; private set; }
		public RelayCommand<PasswordViewModel> ShowMembersCommand { get; private set; }
		public RelayCommand<PasswordViewModel> SaveCommand { get; private set; }
		public RelayCommand<PasswordViewModel> DeleteCommand { get; private set; }
		public RelayCommand AddCommand { get; private set; }

		public async Task Init()
		{
			IsBusy = true;
			// DateTime.MinValue marks "never synced" and asks the server for every password.
			var lastUpdate = Settings.Default.LastPasswordsUpdate != DateTime.MinValue ? Settings.Default.LastPasswordsUpdate : new DateTime?();
			await App.Storage.Passwords.Load();
			// With nothing stored locally, everything is requested again even if a sync time is
			// recorded.
			if (!App.Storage.Passwords.Any())
				lastUpdate = null;

			_passwords = await LoadPasswords(lastUpdate);
			// New collections replace the old ones and notify, so a second Init, such as the one
			// after Add, rebuilds the lists.
			Private = new ObservableCollection<PasswordViewModel>();
			Public = new ObservableCollection<PasswordViewModel>();
			// For example, members {user} go to Private and {user, other} go to Public; an empty
			// member list also counts as Private.
			foreach (var p in _passwords)
			{
				// Private when every member is the current user, shared otherwise.
				if (p.Members.All(x => x.Id == App.SessionData.UserId))
					Private.Add(p);
				else
					Public.Add(p);
			}

			IsBusy = false;
		}

		/// <summary>
		/// The public keys of the user's own devices, this one included, and of every device of the
		/// given members, each device once.
		/// </summary>
		internal static Dictionary<Guid, byte[]> GetPublicKeys(IEnumerable<Guid> memberIds)
		{
			// The user's devices as the server last listed them; ToDictionary throws on a repeated
			// device id.
			var keys = App.ViewModels.MainViewModel.Contacts.MyContact.Devices.ToDictionary(x => x.Id, x => x.Key);
			// Adds this device, with its local public key, when the list does not hold it yet.
			if (!keys.ContainsKey(App.SessionData.DeviceId))
				keys.Add(App.SessionData.DeviceId, App.Storage.Keys.LocalKeys.Public);

			// Members missing from the local contacts add no keys. Devices already present are
			// skipped, so each device appears once.
			foreach (var contact in App.Storage.Contacts.Where(x => memberIds.Contains(x.Id)))
				foreach (var device in contact.Devices.Where(x => !keys.ContainsKey(x.Id)))
					keys.Add(device.Id, device.Key);

			return keys;
		}

		internal static Dictionary<string, string> GetSecret(string login, string password)
		{
			// A null login is stored as an empty string.
			return new Dictionary<string, string> { { LoginKey, login ?? string.Empty }, { PasswordKey, password } };
		}

		private static async Task<List<PasswordViewModel>> LoadPasswords(DateTime? lastUpdate)
		{
			return await Task<List<PasswordViewModel>>.Factory.StartNew(() =>
			{
				// Taken before the request, so changes made meanwhile come with the next sync.
				var now = DateTime.Now;
				// A null lastUpdate asks the server for every password.
				var serverResponse = App.Service.GetMessagesWithMembers(App.SessionData.Email, App.SessionData.Password, App.SessionData.DeviceId, MessageType.Password, lastUpdate);
				// On an error or an empty response, storage and the sync time stay as they were,
				// so the next Init asks again from the same point.
				if (serverResponse.Error == null && serverResponse.Response.Length > 0)
				{
					foreach (var message in serverResponse.Response)
					{
						var secret = Crypto.Dencrypt<Dictionary<string, string>>(new CryptedData(message.Header, message.Body), App.Storage.Keys.LocalKeys.Private);
						// Messages that this device's private key cannot decrypt are skipped.
						if (secret == null)
							continue;

						// Updates the stored entry or adds a new one; Owner is set only when the
						// entry is created.
						var model = App.Storage.Passwords.FirstOrDefault(x => x.Id == message.Id);
						if (model == null)
						{
							model = new PasswordModel { Id = message.Id, Owner = message.OwnerId };
							App.Storage.Passwords.Add(model);
						}

						model.Name = message.MessageAlias;
						model.Login = secret[LoginKey];
						model.Password = secret[PasswordKey];
						model.Members = message.Members.Select(x => new MessageMemberModel
						{
							Id = x.Id,
							Login = x.Login,
							IsReadonly = x.IsReadonly
						}).ToArray();
					}
					App.Storage.Passwords.Save();
					// The time is recorded only after a successful, non-empty response has been
					// merged and saved.
					Settings.Default.LastPasswordsUpdate = now;
					Settings.Default.Save();
				}

				// Rows come from all stored passwords, not only from this response, and each row
				// is told whether the current user owns it.
				return App.Storage.Passwords.Select(x => new PasswordViewModel(x.Id, x.Name, x.Login, x.Password, x.Owner == App.SessionData.UserId, x.Members)).ToList();
			});
		}

		private void ShowEnterPassword(PasswordViewModel password)
		{
			// Only a hidden row asks for the password; rows in any other state are left alone.
			if (password.State == PasswordViewModel.VisualState.Hiden)
				password.State = PasswordViewModel.VisualState.EnterPassword;
		}

		/// <summary>
		/// The row opens when the typed password hashes to the one the user signed in with.
		/// </summary>
		private void CheckPassword(PasswordBox passwordBox)
		{
			var password = (PasswordViewModel)passwordBox.DataContext;
			// The typed text is trimmed, hashed and compared byte by byte with the stored session
			// password. On a mismatch, the row stays in EnterPassword.
			if (Crypto.GetHash(passwordBox.Password.Trim()).SequenceEqual(App.SessionData.Password))
				password.State = PasswordViewModel.VisualState.Normal;
			// Cleared on success and on failure alike.
			passwordBox.Clear();
		}

		/// <summary>
		/// Opens one editor of a row whose values are shown; a hidden row stays hidden.
		/// </summary>
		private void Show(PasswordViewModel password, PasswordViewModel.VisualState state)
		{
			// A row must be unlocked before any of its editors can open.
			if (password.State == PasswordViewModel.VisualState.Hiden || password.State == PasswordViewModel.VisualState.EnterPassword)
				return;

			// Opening one editor hides every other row, and those rows then need the password
			// again.
			foreach (var p in _passwords)
				p.State = p == password ? state : PasswordViewModel.VisualState.Hiden;
		}

		/// <summary>
		/// The body is encrypted again with the session key of the current header; the headers are
		/// made anew only when the members changed.
		/// </summary>
		private async void Save(PasswordViewModel password)
		{
			// Fetches the current header so the existing session key can be reused.
			var response = await Task.Factory.StartNew(() => App.Service.GetMessage(password.Id.ToString()));
			if (response.Error != null || response.Response == null)
				return;

			var model = App.Storage.Passwords.First(x => x.Id == password.Id);
			// Compares the stored members with the edited ones by Id.
			var membersChanged = !model.Members.Equals(password.Members, (x, y) => x.Id == y.Id);
			var data = new CryptedData(response.Response.Header, null);
			// Only the effect on data is used: its SessionKey, which is read below.
			Crypto.Dencrypt<byte[]>(data, App.Storage.Keys.LocalKeys.Private);

			model.Name = password.Name;
			model.Login = password.Login;
			model.Password = password.GetCurrentPassword();
			model.Members = password.Members.Select(x => new MessageMemberModel
			{
				Id = x.Id,
				IsReadonly = x.IsReadOnly,
				Login = x.Login
			}).ToArray();

			// With unchanged members, no keys are passed and null headers are sent. The body keeps
			// the same session key, so the existing headers still open it.
			var keys = membersChanged ? GetPublicKeys(password.Members.Select(x => x.Id)) : new Dictionary<Guid, byte[]>();
			var encrypted = Crypto.Encrypt(GetSecret(model.Login, model.Password), data.SessionKey, keys);

			// The row returns to Normal before the server has answered.
			password.State = PasswordViewModel.VisualState.Normal;
			var result = await App.Service.UpdateMessage(App.SessionData.Email, App.SessionData.Password, password.Id,
				membersChanged ? encrypted.Headers : null, encrypted.Body, password.Name);
			// Storage is saved only after the server has accepted the update.
			if (result.Error != null)
				return;

			await App.Storage.Passwords.Save();
			// A row with one member moves to Private and a row with more moves to Public; rows
			// already in the right list stay where they are.
			if (password.Members.Count == 1 && Public.Contains(password))
			{
				Public.Remove(password);
				Private.Add(password);
			}
			if (password.Members.Count > 1 && Private.Contains(password))
			{
				Private.Remove(password);
				Public.Add(password);
			}
		}

		private async void Delete(PasswordViewModel password)
		{
			// On a server error nothing local changes.
			var result = await App.Service.DeleteMessage(App.SessionData.Email, App.SessionData.Password, password.Id);
			if (result.Error != null)
				return;

			// A password missing from storage is tolerated; it is still removed from every list.
			var model = App.Storage.Passwords.FirstOrDefault(x => x.Id == password.Id);
			if (model != null)
				App.Storage.Passwords.Remove(model);
			await App.Storage.Passwords.Save();

			_passwords.Remove(password);
			Private.Remove(password);
			Public.Remove(password);
		}

		private async void Add()
		{
			// A confirmed dialog triggers a full Init, which includes a server sync from the last
			// sync time.
			if (App.Managers.WindowsManager.ShowDialog<AddPasswordWindow>() == true)
				await Init();
		}
	}
}
