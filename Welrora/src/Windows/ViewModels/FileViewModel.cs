/*
 * Presents one shared file: its alias, creator, local timestamp, history and a VisualState
 * choosing which panel shows. The constructor builds the member list and a pool of available
 * members from those members plus the stored contacts. It also subscribes to the contacts
 * collection so the pool follows later additions and removals. Both lists hold the same
 * MessageMemberViewModel instances for current members.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using Welrora.Windows.WelroraService;

namespace Welrora.Windows.ViewModels
{
    public class FileViewModel : Common.BaseViewModel
    {
        private VisualState _state;
        private DateTime _timeStamp;
        private string _createdBy;
        private string _fileAlias;
        private MessageHistoryDto[] _history;

        public FileViewModel(Guid id, string fileAlias, string createdBy, DateTime timeStamp, bool isOwner, IEnumerable<Models.MessageMemberModel> members)
        {
            Id = id;
            FileAlias = fileAlias;
            CreatedBy = createdBy;
            // The timestamp is stored in local time, so anything comparing it with UTC values must
            // convert it back.
            TimeStamp = timeStamp.ToLocalTime();
            IsOwner = isOwner;

            // && binds tighter than ||, so a member is read-only when the viewer is not the owner
            // and the member is flagged read-only, or when it is the current user. For an owner,
            // only their own entry is read-only, and the list puts read-only entries first.
            Members = new ObservableCollection<MessageMemberViewModel>(
                members.Select(x => new MessageMemberViewModel
                {
                    Id = x.Id,
                    Login = x.Login,
                    IsReadOnly = !isOwner && x.IsReadonly || x.Id == App.SessionData.UserId
                }).OrderByDescending(x => x.IsReadOnly));

            // Contacts whose Id is already among the members are dropped, so each member appears
            // once, through its Members instance.
            AvailableMembers = new ObservableCollection<MessageMemberViewModel>(Members
                .Union(App.Storage.Contacts
                    .Where(x => members.All(y => y.Id != x.Id))
                    .Select(x => new MessageMemberViewModel
                    {
                        Id = x.Id,
                        Login = x.Login,
                    })));
            State = VisualState.Normal;

            PropertyChanged += FileViewModel_PropertyChanged;
            App.Storage.Contacts.CollectionChanged += Contacts_CollectionChanged;
        }

        private void Contacts_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // A Reset notification carries neither NewItems nor OldItems, so it changes nothing
            // here. Added contacts join the pool without a check against existing entries.
            if (e.NewItems != null)
            {
                foreach (Models.ContactModel newItem in e.NewItems)
                {
                    AvailableMembers.Add(new MessageMemberViewModel
                    {
                        Id = newItem.Id,
                        Login = newItem.Login,
                    });
                }
            }

            if (e.OldItems != null)
            {
                foreach (Models.ContactModel oldItem in e.OldItems)
                {
                    // First throws InvalidOperationException when no entry has the removed
                    // contact's Id.
                    AvailableMembers.Remove(AvailableMembers.First(x => x.Id == oldItem.Id));
                }
            }
        }

        private void FileViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        public bool IsInnerChanging { get; set; }

        public Guid Id { get; set; }

        public string FileAlias
        {
            get { return _fileAlias; }
            set
            {
                _fileAlias = value;
                OnPropertyChanged("FileAlias");
            }
        }

        public string CreatedBy
        {
            get { return _createdBy; }
            private set
            {
                // Unlike the other setters, CreatedBy and TimeStamp notify only when the value
                // actually changes.
                if (_createdBy == value) return;
                _createdBy = value;
                OnPropertyChanged("CreatedBy");
            }
        }

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            private set
            {
                if (_timeStamp == value) return;
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        public bool IsOwner { get; private set; }

        public ObservableCollection<MessageMemberViewModel> Members { get; private set; }
        public ObservableCollection<MessageMemberViewModel> AvailableMembers { get; private set; }

        public MessageHistoryDto[] History {
            get { return _history; }
            set
            {
                _history = value;
                OnPropertyChanged("History");
            }
        }

        public VisualState State
        {
            get { return _state; }
            set
            {
                _state = value;
                OnPropertyChanged("State");
            }
        }

        public enum VisualState
        {
            Normal,
            ShowFileAlias,
            ShowMembers,
            ShowHistory
        }
    }
}
