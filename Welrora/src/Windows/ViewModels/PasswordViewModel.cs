/*
 * Keeps one stored password entry for display and editing: name, login, the password and who it is
 * shared with. The real password is held only in its Dpapi.Protect form, and the visible Password
 * property shows a fixed mask until State becomes ShowPassword. The view model listens to its own
 * PropertyChanged, so each State assignment rewrites Password. The member lists are built once
 * from the given members and the app's contacts, and AvailableMembers then follows later changes
 * to App.Storage.Contacts.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Welrora.Windows.Common;
using Welrora.Windows.Common.Service;
using Welrora.Windows.Models;
using Welrora.Windows.Utilities;

namespace Welrora.Windows.ViewModels
{
    public class PasswordViewModel : BaseViewModel
    {
        /// <summary>
        /// Mask shown in place of the password; a Password value equal to this mask counts as
        /// unchanged.
        /// </summary>
        private const string HiddenPassword = "******";
        private VisualState _state;
        /// <summary>
        /// Protected UTF-8 bytes of the real password; the only copy kept between calls to
        /// GetCurrentPassword.
        /// </summary>
        private byte[] _originalPassword;
        private string _password;
        private string _login;
        private string _name;

        public PasswordViewModel(Guid id, string name, string login, string password, bool isOwner, System.Collections.Generic.IEnumerable<MessageMemberModel> members)
        {
            Id = id;
            Name = name;
            Login = login;
            // Protect the plain text before Password is set to the mask, so the plain value is
            // never held in a field.
            _originalPassword = Dpapi.Protect(Encoding.UTF8.GetBytes(password));
            Password = PasswordViewModel.HiddenPassword;
            IsOwner = isOwner;
            // Read-only applies to the current user in every case, and to members flagged
            // read-only when the viewer is not the owner; sorting by that flag in descending order
            // puts read-only members first.
            Members = new ObservableCollection<MessageMemberViewModel>(
                    members.Select(x => new MessageMemberViewModel { Id = x.Id, Login = x.Login, IsReadOnly = (!isOwner && x.IsReadonly) || x.Id == App.SessionData.UserId }).OrderByDescending(x => x.IsReadOnly));
            // Contacts whose Id is already among the members are left out, so the members followed
            // by the remaining contacts form the pick list.
            AvailableMembers = new ObservableCollection<MessageMemberViewModel>(Members.Union(
                App.Storage.Contacts
                    .Where(x => members.All(y => y.Id != x.Id))
                    .Select(x => new MessageMemberViewModel { Id = x.Id, Login = x.Login })));
            State = VisualState.Hiden;
            // Subscribed after State is first set, so the constructor's own State change does not
            // go through the handler.
            PropertyChanged += PasswordViewModel_PropertyChanged;
            App.Storage.Contacts.CollectionChanged += Contacts_CollectionChanged;

        }

        /// <summary>
        /// Each added contact is appended. Each removed contact is looked up by Id with First,
        /// which expects a matching entry to be present.
        /// </summary>
        private void Contacts_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ContactModel item in e.NewItems)
                {
                    AvailableMembers.Add(new MessageMemberViewModel { Id = item.Id, Login = item.Login });
                }
            }

            if (e.OldItems != null)
            {
                foreach (ContactModel oldItem in e.OldItems)
                {
                    AvailableMembers.Remove(AvailableMembers.First(x => x.Id == oldItem.Id));
                }
            }
        }

        /// <summary>
        /// On every State assignment, Password becomes the unprotected text for ShowPassword and
        /// the mask for any other state. A typed edit not yet read through GetCurrentPassword is
        /// replaced here. IsInnerChanging is true only while this swap runs.
        /// </summary>
        private void PasswordViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "State")
            {
                IsInnerChanging = true;
                Password = State == VisualState.ShowPassword ? Encoding.UTF8.GetString(Dpapi.Unprotect(_originalPassword)) : PasswordViewModel.HiddenPassword;
                IsInnerChanging = false;
            }
        }

        public bool IsInnerChanging { get; set; }

        public Guid Id { get; set; }
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }
        public string Login
        {
            get
            {
                return _login;
            }
            set
            {
                if (_login == value)
                    return;

                _login = value;
                OnPropertyChanged("Login");
            }
        }
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (_password == value)
                {
                    return;
                }

                _password = value;
                OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// A Password other than the mask is treated as an edit: it is protected into
        /// _originalPassword and returned. Otherwise the stored value is unprotected and returned.
        /// </summary>
        public string GetCurrentPassword()
        {
            if (Password != PasswordViewModel.HiddenPassword)
            {
                _originalPassword = Dpapi.Protect(Encoding.UTF8.GetBytes(Password));
                return Password;
            }

            return Encoding.UTF8.GetString(Dpapi.Unprotect(_originalPassword));
        }

        public bool IsOwner { get; private set; }
        public ObservableCollection<MessageMemberViewModel> Members { get; private set; }
        public ObservableCollection<MessageMemberViewModel> AvailableMembers { get; private set; }

        public VisualState State
        {
            get { return this._state; }
            // No equality check, so setting the same State again still raises the event and
            // refreshes Password.
            set
            {
                this._state = value;
                OnPropertyChanged("State");
            }
        }

        public enum VisualState
        {
            Hiden,
            EnterPassword,
            Normal,
            ShowName,
            ShowLogin,
            ShowPassword,
            ShowMembers
        }
    }
}
