/*
 * Gathers a name, a login and a password for a new stored password. SaveCommand is enabled only
 * while Name and Password are non-empty; the OnPropertyChanged override re-checks this on each
 * edit. Save encrypts the login and password for the user's own devices and registers the result
 * on a worker thread. It then either shows an error text in Message or raises Saved.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Welrora.Core;
using Welrora.Windows.Common;
using Welrora.Windows.Common.Service;

namespace Welrora.Windows.ViewModels
{
	/// <summary>
	/// A new stored password, encrypted for the user's own devices and registered as a message of
	/// MessageType.Password named Name.
	/// </summary>
	public class AddPasswordViewModel : BaseViewModel
	{
		/// <summary>
		/// Raised only after the server returned no error.
		/// </summary>
		public event EventHandler Saved;

		private string _name;
		private string _login;
		private string _password;
		private string _message;

		public AddPasswordViewModel()
		{
			SaveCommand = new RelayCommand(
				() => Save(),
				() => !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(Password));
		}

		public string Name
		{
			get { return _name; }
			set
			{
				if (value == _name) return;
				_name = value;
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

		public string Password
		{
			get { return _password; }
			set
			{
				if (value == _password) return;
				_password = value;
				OnPropertyChanged();
			}
		}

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

		public RelayCommand SaveCommand { get; private set; }

		private async Task Save()
		{
			// Clears an earlier error before the new attempt.
			Message = null;
			IsBusy = true;

			// An empty member list means the message is encrypted only for the user's own devices.
			var encrypted = Crypto.Encrypt(PasswordsViewModel.GetSecret(Login, Password), PasswordsViewModel.GetPublicKeys(Enumerable.Empty<Guid>()));
			// The blocking service call runs on a pool thread so the UI stays responsive.
			var response = await Task<ServerResponse<string>>.Factory.StartNew(() => App.Service.RegisterMessage(
				App.SessionData.Email, App.SessionData.Password, encrypted, MessageType.Password, Name));

			IsBusy = false;

			if (response.Error != null)
			{
				// Every kind of server error shows the same server-not-found text.
				Message = (string)Application.Current.FindResource("GeneralMessage_ServerNotFound");
			}
			else if (Saved != null)
			{
				Saved(this, EventArgs.Empty);
			}
		}

		protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			// Only Name and Password affect CanExecute. SaveCommand is null until the constructor
			// has assigned it.
			if ((propertyName == "Name" || propertyName == "Password") && SaveCommand != null)
				SaveCommand.RaiseCanExecuteChanged();

			base.OnPropertyChanged(propertyName);
		}
	}
}
