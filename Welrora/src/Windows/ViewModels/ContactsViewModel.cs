/*
 * Loads the user's contacts, lets the user search and select among them, and saves that selection
 * to the application settings. Init must be awaited first. It asks the server only for changes
 * since the last saved update time, merges them into local storage, splits off the user's own
 * entry, and restores the saved selection. Search shows local matches at once, then lists server
 * logins that are not yet contacts; adding one moves it into the contact lists and storage. The
 * AllContacts setter and the SelectedContacts change handler keep each other in sync through a
 * shared guard flag, and every change to the selection is written back to settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Welrora.Core.Utils;
using Welrora.Windows.Common;
using Welrora.Windows.Common.Service;
using Welrora.Windows.WelroraService;
using Welrora.Windows.Models;

namespace Welrora.Windows.ViewModels
{
    public class ContactsViewModel : BaseViewModel
    {
        /// <summary>
        /// The list bound for display; search and AllContacts replace it with a new collection
        /// rather than editing it in place.
        /// </summary>
        private ObservableCollection<ContactViewModel> _filteredContacts;
        /// <summary>
        /// Every contact except the current user. Filtering, selection restore, duplicate checks
        /// and the AllContacts count all work against this list.
        /// </summary>
        private List<ContactViewModel> _contacts;

        private bool _anyUser;
        private bool _allContacts;
        private ObservableCollection<ContactViewModel> _newContacts;
        private ObservableCollection<ContactViewModel> _selectedContacts;

        /// <summary>
        /// Guard shared by the AllContacts setter and the selection change handler, so that neither
        /// one re-enters the other.
        /// </summary>
        private bool _manualSelectionChanging;
        /// <summary>
        /// Stays false until Init has finished restoring. Otherwise setting AnyUser during the
        /// restore would save a new settings collection holding only the AnyUser marker, and the
        /// AllContacts check that follows would read that truncated list.
        /// </summary>
        private bool _allowSaveSettings;

        public ContactsViewModel()
        {
            FilteredContacts = new ObservableCollection<ContactViewModel>();
            // Assigned through the property so the CollectionChanged handler is attached from the
            // start.
            SelectedContacts = new ObservableCollection<ContactViewModel>();
            _contacts = new List<ContactViewModel>();

            AddContactCommand = new RelayCommand<ContactViewModel>(AddContact);
        }

        public async Task Init()
        {
            IsBusy = true;

            // DateTime.MinValue means no update has been recorded yet; null asks the server for
            // the full contact list.
            var lastUpdate = Properties.Settings.Default.LastContactsUpdate == DateTime.MinValue
                ? (DateTime?) null
                : Properties.Settings.Default.LastContactsUpdate;

            await App.Storage.Contacts.Load();

            // An empty local store forces a full download even when a timestamp exists, because a
            // delta alone could not rebuild the list.
            if (!App.Storage.Contacts.Any())
            {
                lastUpdate = null;
            }

            List<ContactViewModel> contacts = await LoadContacts(lastUpdate);

            // The session user's own entry must be among the loaded contacts; First throws if it
            // is missing.
            MyContact = contacts.First(x => x.Id == App.SessionData.UserId);
            _contacts = contacts.Where(x => x.Id != App.SessionData.UserId).ToList();
            FilteredContacts = new ObservableCollection<ContactViewModel>(_contacts);

            // AnyUser is restored on its own, so it can be set together with AllContacts or with
            // individual ids.
            if (Properties.Settings.Default.SelectedContacts.Contains(Constants.Id.AnyUser.ToString()))
            {
                AnyUser = true;
            }

            // This runs the AllContacts setter with the guard off, so it selects every contact and
            // the saved individual ids are not read.
            if (Properties.Settings.Default.SelectedContacts.Contains(Constants.Id.AllContacts.ToString()))
            {
                AllContacts = true;
            }
            else
            {
                // Stored strings that are not GUIDs, or that match no current contact, are
                // skipped. Each Add still reaches the change handler, but nothing is saved while
                // _allowSaveSettings is false.
                SelectedContacts.Clear();

                foreach (string contactIdString in Properties.Settings.Default.SelectedContacts)
                {
                    Guid contactId;
                    if (Guid.TryParse(contactIdString, out contactId))
                    {
                        ContactViewModel contact = _contacts.FirstOrDefault(x => x.Id == contactId);
                        if (contact != null)
                        {
                            SelectedContacts.Add(contact);
                        }
                    }
                }
            }

            // From here on, every selection change is written to settings.
            _allowSaveSettings = true;

            IsBusy = false;
        }

        public ContactViewModel MyContact { get; private set; }

        public ObservableCollection<ContactViewModel> FilteredContacts
        {
            get { return _filteredContacts; }
            set
            {
                // Compares references, so assigning a new collection that holds the same items
                // still raises the change.
                if (Equals(value, _filteredContacts))
                {
                    return;
                }

                _filteredContacts = value;
                OnPropertyChanged("FilteredContacts");
            }
        }

        public ObservableCollection<ContactViewModel> SelectedContacts
        {
            get { return _selectedContacts; }
            set
            {
                if (Equals(value, _selectedContacts))
                {
                    return;
                }

                // Detaches from the replaced collection so its changes no longer trigger saves.
                if (_selectedContacts != null)
                {
                    _selectedContacts.CollectionChanged -= _selectedContacts_CollectionChanged;
                }

                _selectedContacts = value;
                _selectedContacts.CollectionChanged += _selectedContacts_CollectionChanged;

                OnPropertyChanged("SelectedContacts");
            }
        }

        private void _selectedContacts_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Clear raises a Reset event that carries neither item list, so it is ignored here.
            // The AllContacts setter's clear path saves through its own property change instead.
            if (e.NewItems == null && e.OldItems == null)
            {
                return;
            }

            // The flag stops the AllContacts setter from re-adding or clearing the selection while
            // this handler is only syncing the checkbox. Example: 3 of 3 contacts selected sets
            // AllContacts to true without touching the list.
            if (!_manualSelectionChanging)
            {
                _manualSelectionChanging = true;

                // Compares against all contacts, not the filtered list, so selecting every search
                // hit does not tick AllContacts while other contacts stay unselected.
                AllContacts = SelectedContacts.Count == _contacts.Count;

                _manualSelectionChanging = false;
            }

            // Saves on every add and remove, whether or not the guard was set.
            SaveSelectedContacts();
        }

        /// <summary>
        /// Runs the blocking service call on a worker thread. It merges the server's changes into
        /// storage and returns view models for every stored contact, including the user's own.
        /// </summary>
        private static async Task<List<ContactViewModel>> LoadContacts(DateTime? lastUpdate)
        {
            return await Task.Factory.StartNew(() =>
            {
                // The time is taken before the request, so changes made while the request runs are
                // fetched again on the next sync.
                DateTime now = DateTime.Now;

                ServerResponse<ContactModel[]> serverResponse = App.Service.GetContacts(App.SessionData.Email, App.SessionData.Password, lastUpdate);

                // Storage and the timestamp change only on a successful, non-empty reply. On an
                // error, the cached contacts are still returned and the next call sends the same
                // lastUpdate.
                if (serverResponse.Error == null && serverResponse.Response.Length > 0)
                {
                    foreach (ContactModel newContact in serverResponse.Response)
                    {
                        ContactModel contact = App.Storage.Contacts.FirstOrDefault(x => x.Id == newContact.Id);

                        if (contact == null)
                        {
                            // A contact not seen before starts with an empty device list, which
                            // the loop below fills.
                            contact = new ContactModel
                            {
                                Id = newContact.Id,
                                Login = newContact.Login,
                                Verified = newContact.Verified,
                                Devices = new List<DeviceModel>()
                            };

                            App.Storage.Contacts.Add(contact);
                        }

                        if (newContact.Devices != null)
                        {
                            foreach (DeviceModel device in newContact.Devices)
                            {
                                // Verified devices are added once per id, and Deleted ones are
                                // removed by id; any other state is ignored. For example, a
                                // Verified device that arrives in two syncs is stored once.
                                if (device.State == DeviceState.Verified)
                                {
                                    if (contact.Devices.All(x => x.Id != device.Id))
                                    {
                                        contact.Devices.Add(new DeviceModel { Id = device.Id, Key = device.Key });
                                    }
                                }
                                else if (device.State == DeviceState.Deleted)
                                {
                                    DeviceModel recordForDelete = contact.Devices.FirstOrDefault(x => x.Id == device.Id);
                                    if (recordForDelete != null)
                                    {
                                        contact.Devices.Remove(recordForDelete);
                                    }
                                }
                            }
                        }

                        // For contacts that already exist, the server's login and verification
                        // overwrite the stored values.
                        contact.Login = newContact.Login;
                        contact.Verified = newContact.Verified;
                    }

                    App.Storage.Contacts.Save();
                    Properties.Settings.Default.LastContactsUpdate = now;
                    Properties.Settings.Default.Save();
                }

                return App.Storage.Contacts.Select(x => new ContactViewModel
                {
                    Id = x.Id,
                    Title = x.Login,
                    Verified = x.Verified,
                    Devices = x.Devices.Select(y => new ContactDeviceInfo
                    {
                        Id = y.Id,
                        Key = y.Key
                    }).ToList()
                }).ToList();
            });
        }

        /// <summary>
        /// Command handler for a search hit. The view model starts with only a Title and receives
        /// its Id, Verified and Devices from the server reply.
        /// </summary>
        private async void AddContact(ContactViewModel contactViewModel)
        {
            // Case-insensitive duplicate check on login: adding "Bob" while "bob" is a contact
            // returns without calling the server.
            if (!_contacts.All(y => string.Compare(contactViewModel.Title, y.Title, StringComparison.InvariantCultureIgnoreCase) != 0))
            {
                return;
            }

            IsBusy = true;

            string login = contactViewModel.Title;

            ServerResponse<ContactModel> serverResponse = await App.Service.AddContact(Properties.Settings.Default.Email, App.SessionData.Password, login);

            // On error, a tray message is shown and the entry stays in NewContacts so it can be
            // tried again.
            if (serverResponse.Error != null)
            {
                App.Managers.WindowsManager.NotifyIcon.ShowError(
                    (string)Application.Current.FindResource("GeneralMessage_ServerNotFound"),
                    (string)Application.Current.FindResource("TrayIcon_Message_ContactNotAdded"));
            }
            else
            {
                if (serverResponse.Response != null)
                {
                    // A null device list becomes an empty one, so the storage copy below can
                    // always enumerate Devices.
                    contactViewModel.Devices = serverResponse.Response.Devices != null ? serverResponse.Response.Devices.Select(x => new ContactDeviceInfo
                    {
                        Id = x.Id,
                        Key = x.Key
                    }).ToList() : new List<ContactDeviceInfo>();

                    contactViewModel.Id = serverResponse.Response.Id;
                    contactViewModel.Verified = serverResponse.Response.Verified;

                    // Moves the entry from the server results into both contact lists, so a repeat
                    // add of the same login hits the duplicate check.
                    NewContacts.Remove(contactViewModel);
                    FilteredContacts.Add(contactViewModel);
                    _contacts.Add(contactViewModel);

                    // Keeps "all contacts" true by selecting the newcomer; this add goes through
                    // the collection handler, which re-checks AllContacts against the contact
                    // count.
                    if (AllContacts)
                    {
                        SelectedContacts.Add(contactViewModel);
                    }

                    App.Storage.Contacts.Add(new ContactModel
                    {
                        Id = serverResponse.Response.Id,
                        Login = serverResponse.Response.Login,
                        Verified = serverResponse.Response.Verified,
                        Devices = contactViewModel.Devices.Select(x => new DeviceModel
                        {
                            Id = x.Id,
                            Key = x.Key
                        }).ToList()
                    });

                    await App.Storage.Contacts.Save();
                }
            }

            // Reached on the error, success and empty-reply paths alike.
            IsBusy = false;
        }

        /// <summary>
        /// Server search hits that are not already contacts. It is null while the search text is
        /// empty.
        /// </summary>
        public ObservableCollection<ContactViewModel> NewContacts
        {
            get { return _newContacts; }
            set
            {
                if (Equals(value, _newContacts))
                {
                    return;
                }

                _newContacts = value;
                OnPropertyChanged("NewContacts");
            }
        }

        /// <summary>
        /// Plain flag. It is persisted through the OnPropertyChanged override.
        /// </summary>
        public bool AnyUser
        {
            get { return _anyUser; }
            set
            {
                if (value.Equals(_anyUser))
                {
                    return;
                }

                _anyUser = value;
                OnPropertyChanged("AnyUser");
            }
        }

        public bool AllContacts
        {
            get { return _allContacts; }
            set
            {
                if (value.Equals(_allContacts))
                {
                    return;
                }

                _allContacts = value;

                // Skipped when the change comes from the selection handler, which has only
                // mirrored the list's state into this flag.
                if (!_manualSelectionChanging)
                {
                    _manualSelectionChanging = true;

                    if (_allContacts)
                    {
                        // Drops any active search filter, so checking the box shows every contact
                        // as selected.
                        FilteredContacts = new ObservableCollection<ContactViewModel>(_contacts);
                        foreach (ContactViewModel contact in FilteredContacts)
                        {
                            // Compares by reference, so contacts already selected are not added
                            // twice.
                            if (SelectedContacts.All(x => x != contact))
                            {
                                SelectedContacts.Add(contact);
                            }
                        }
                    }
                    else
                    {
                        // Unchecking deselects everyone, including contacts hidden by the current
                        // filter.
                        SelectedContacts.Clear();
                    }

                    _manualSelectionChanging = false;
                }

                // Raised after the list is in sync, so the save it triggers records the final
                // state.
                OnPropertyChanged("AllContacts");
            }
        }

        public RelayCommand<ContactViewModel> AddContactCommand { get; private set; }

        /// <summary>
        /// Empty text restores the full list and clears the server results. Otherwise local matches
        /// appear before the server call is awaited.
        /// </summary>
        public async Task Search(string searchText)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                NewContacts = null;
                FilteredContacts = new ObservableCollection<ContactViewModel>(_contacts);
            }
            else
            {
                FilteredContacts = new ObservableCollection<ContactViewModel>(SearchOffline(searchText));

                List<ContactViewModel> contacts = await SearchOnline(searchText);

                // Drops any login that is already a contact, ignoring case.
                NewContacts = new ObservableCollection<ContactViewModel>(contacts.Where(x => _contacts.All(y => string.Compare(x.Title, y.Title, StringComparison.InvariantCultureIgnoreCase) != 0)));
            }
        }

        private async Task<List<ContactViewModel>> SearchOnline(string searchText)
        {
            IsBusy = true;

            ServerResponse<string[]> serverResponse = await App.Service.SearchContacts(searchText);

            IsBusy = false;

            // A failed search yields an empty list, which leaves NewContacts empty rather than
            // null.
            if (serverResponse.Error != null)
            {
                return new List<ContactViewModel>();
            }

            // The user's own login is removed from the results, ignoring case.
            return serverResponse.Response.Where(x => string.Compare(x, App.SessionData.Login, StringComparison.InvariantCultureIgnoreCase) != 0).Select(login => new ContactViewModel
            {
                Title = login
            }).ToList();
        }

        /// <summary>
        /// Ranks prefix matches first, then substring matches, then near misses with an edit
        /// distance below 3, nearest first. Searching "ann" puts "Anna" first and "Joanne" second,
        /// and "Ana" comes in at distance 1.
        /// </summary>
        private List<ContactViewModel> SearchOffline(string searchText)
        {
            var strStartsWith = new List<ContactViewModel>();
            var strInclude = new List<ContactViewModel>();
            var strDamerauLevenshteinDistance = new List<KeyValuePair<int, ContactViewModel>>();

            foreach (ContactViewModel contact in _contacts)
            {
                int find = contact.Title.IndexOf(searchText, StringComparison.InvariantCultureIgnoreCase);

                if (find == 0)
                {
                    strStartsWith.Add(contact);
                    continue;
                }

                if (find != -1)
                {
                    strInclude.Add(contact);
                    continue;
                }

                // Both strings are uppercased so this check, like the IndexOf above, ignores
                // letter case.
                int distance = Metrics.DamerauLevenshteinDistance(searchText.ToUpper(), contact.Title.ToUpper());
                if (distance < 3)
                {
                    strDamerauLevenshteinDistance.Add(new KeyValuePair<int, ContactViewModel>(distance, contact));
                }
            }

            var result = new List<ContactViewModel>();
            result.AddRange(strStartsWith);
            result.AddRange(strInclude);
            // OrderBy is stable, so contacts at the same distance keep their order from _contacts.
            result.AddRange(strDamerauLevenshteinDistance.OrderBy(x => x.Key).Select(x => x.Value));

            return result;
        }

        /// <summary>
        /// Rebuilds the settings list from scratch each time. When AllContacts is set, only the
        /// marker is stored, so contacts added later are selected on the next Init.
        /// </summary>
        private void SaveSelectedContacts()
        {
            if (_allowSaveSettings)
            {
                Properties.Settings.Default.SelectedContacts = new System.Collections.Specialized.StringCollection();

                if (AnyUser)
                {
                    Properties.Settings.Default.SelectedContacts.Add(Constants.Id.AnyUser.ToString());
                }

                if (AllContacts)
                {
                    Properties.Settings.Default.SelectedContacts.Add(Constants.Id.AllContacts.ToString());
                }
                else
                {
                    foreach (ContactViewModel selectedContact in SelectedContacts)
                    {
                        Properties.Settings.Default.SelectedContacts.Add(selectedContact.Id.ToString());
                    }
                }

                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Besides notifying bindings, saves the selection whenever SelectedContacts is replaced or
        /// AllContacts or AnyUser changes.
        /// </summary>
        protected override async void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // ReSharper disable once ExplicitCallerInfoArgument
            base.OnPropertyChanged(propertyName);

            if (propertyName == "SelectedContacts" || propertyName == "AllContacts" || propertyName == "AnyUser")
            {
                SaveSelectedContacts();
            }
        }
    }
}
