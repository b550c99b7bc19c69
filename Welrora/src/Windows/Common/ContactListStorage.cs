/*
 * Holds the current login's contacts in an ObservableCollection, persists them through BaseStorage
 * in the contacts file, and re-raises the collection's change notifications with the storage as
 * sender. Load must finish before Add or Remove, since the collection is null until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Welrora.Windows.Models;

namespace Welrora.Windows.Common
{
    public class ContactListStorage : BaseStorage, IEnumerable<ContactModel>, INotifyCollectionChanged
    {
        private ObservableCollection<ContactModel> Contacts { get; set; }

        public void Add(ContactModel contact)
        {
            Contacts.Add(contact);
        }

        public void Remove(ContactModel contact)
        {
            Contacts.Remove(contact);
        }

        public override Task Save()
        {
            return Task.Factory.StartNew(() =>
            {
                // ToList runs inside the task, so the snapshot is taken when the task starts, and
                // it matches the List<ContactModel> that Load deserializes.
                Serialize(Contacts.ToList(), App.SessionData.Login, App.SessionData.Entropy,
                          Constants.Path.ContactsFilePath);
                return;
            });

        }

        public override async Task Load()
        {
            var contactsTask = Task<ObservableCollection<ContactModel>>.Factory.StartNew(() =>
            {
                var loaded = Deserialize<List<ContactModel>>(Constants.Path.ContactsFilePath, App.SessionData.Login, App.SessionData.Entropy);
                return loaded != null ? new ObservableCollection<ContactModel>(loaded) : new ObservableCollection<ContactModel>();
            });
            // Each Load swaps in a new collection without raising CollectionChanged, so listeners
            // only hear of later Add and Remove calls.
            Contacts = await contactsTask;
            Contacts.CollectionChanged += Contacts_CollectionChanged;

        }

        #region Implementation of IEnumerable

        public IEnumerator<ContactModel> GetEnumerator()
        {
            return Contacts.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        /// <summary>
        /// Forwards with this storage as sender rather than the inner collection.
        /// </summary>
        private void Contacts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }
    }
}
