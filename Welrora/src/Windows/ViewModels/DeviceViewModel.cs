/*
 * Holds one device's id, name, state, type and key for binding, notifying each change, and tracks
 * a VisualState for the view. Setting DeviceId marks the item Main when it equals the session's
 * own device id. The delete command asks the service to set this device's status to Deleted. It
 * shows Busy during the call, then either an error message or WaitDeleteConfirm.
 */
using Welrora.Windows.Common;
using Welrora.Windows.Common.Service;
using Welrora.Windows.WelroraService;
using System;
using System.Windows;

namespace Welrora.Windows.ViewModels
{
    public class DeviceViewModel : Common.BaseViewModel
    {
        private Guid _deviceId;
        private string _deviceName;
        private DeviceState _deviceState;
        private byte[] _key;
        private string _message;
        private VisualState _state;
        private DeviceType _deviceType;

        public DeviceViewModel()
        {
            DeleteCommand = new RelayCommand(Delete);
        }

        public Guid DeviceId {
            get { return _deviceId; }
            set
            {
                _deviceId = value;
                // State switches to Main only on a match. A non-matching id leaves State
                // unchanged, so a new instance stays at General, the enum's first value.
                if (DeviceId == App.SessionData.DeviceId)
                {
                    State = VisualState.Main;
                }
                OnPropertyChanged("DeviceId");
            }
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                OnPropertyChanged("DeviceName");
            }
        }

        public DeviceState DeviceState
        {
            get { return _deviceState; }
            set
            {
                _deviceState = value;
                OnPropertyChanged("DeviceState");
            }
        }

        public byte[] Key
        {
            get { return _key; }
            set
            {
                _key = value;
                OnPropertyChanged("Key");
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged("Message");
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

        public DeviceType DeviceType
        {
            get { return _deviceType; }
            set
            {
                _deviceType = value;
                OnPropertyChanged("DeviceType");
            }
        }

        public RelayCommand DeleteCommand { get; private set; }
        private async void Delete()
        {
            // Busy is set before the call so the view reflects the pending request, and both paths
            // below replace it.
            State = VisualState.Busy;
            // Deletion is a status update sent with the session credentials; the local DeviceState
            // is not changed here.
            var response = await App.Service.UpdateDeviceStatusAsync(App.SessionData.Email, App.SessionData.Password, DeviceId, DeviceState.Deleted);
            if(response.Error != null)
            {
                // The text comes from the application's resources under this key, and FindResource
                // throws if the key is missing.
                Message = (string)Application.Current.FindResource("GeneralMessage_ServerError");
                State = VisualState.Error;
                return;
            }
            State = VisualState.WaitDeleteConfirm;
        }

        public enum VisualState
        {
            General,
            WaitDeleteConfirm,
            Error,
            Busy,
            Main
        }
    }
}
