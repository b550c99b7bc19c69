/*
 * Keeps a list of T in memory and persists it through BaseStorage under the current session login,
 * in the file given to the constructor. Load must complete before Add, Remove or enumeration,
 * since the list is null until then. Save and Load run the serialization on a thread-pool task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Welrora.Windows.Common
{
    public class BaseMessagesListStorage<T> : BaseStorage, IEnumerable<T>
    {
        private readonly string _storagePath;
        public BaseMessagesListStorage(string storagePath)
        {
            _storagePath = storagePath;
        }

        private List<T> Messages { get; set; }
        public void Add(T contact)
        {
            Messages.Add(contact);
        }

        public void Remove(T contact)
        {
            Messages.Remove(contact);
        }
        public override Task Save()
        {
            return Task.Factory.StartNew(() =>
            {
                Serialize(Messages, App.SessionData.Login, App.SessionData.Entropy, _storagePath);
                return;
            });
        }
        public override async Task Load()
        {
            var filesTask = Task<List<T>>.Factory.StartNew(() =>
            {
                // A missing entry for this login yields null and becomes an empty list; unreadable
                // data becomes an empty list inside Deserialize.
                return Deserialize<List<T>>(_storagePath, App.SessionData.Login, App.SessionData.Entropy) ??
                       new List<T>();
            });
            Messages = await filesTask;
        }

        #region Implementation of IEnumerable

        public IEnumerator<T> GetEnumerator()
        {
            return Messages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
