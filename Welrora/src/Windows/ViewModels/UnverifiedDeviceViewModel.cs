/*
 * Lets the user approve or reject a device that is waiting for verification. Cancel reports the
 * rejection to the service. Ok recovers each message's session key with this device's private key
 * and re-encrypts it for DeviceId under Key, 50 headers per request. It then reports the device as
 * verified. Both paths show a server failure through Message and State, and change DeviceState
 * only when the final status update succeeds.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Welrora.Core;
using Welrora.Windows.Common;
using Welrora.Windows.Common.Service;
using Welrora.Windows.WelroraService;

namespace Welrora.Windows.ViewModels
{
    public class UnverifiedDeviceViewModel : BaseViewModel
    {
        public enum VisualState
        {
            Unverified,
            Busy,
            Updating,
            Error
        }

        private Guid _deviceId;
        private string _deviceName;
        private DeviceState _deviceState;
        /// <summary>
        /// The key that Ok encrypts each recovered session key to, paired with DeviceId; it must be
        /// set before Ok runs.
        /// </summary>
        private byte[] _key;
        private string _message;
        private VisualState _state;
        private double _updateProgress;

        public UnverifiedDeviceViewModel()
        {
            OkCommand = new RelayCommand(Ok);
            CancelCommand = new RelayCommand(Cancel);
        }

        public Guid DeviceId
        {
            get { return _deviceId; }
            set
            {
                _deviceId = value;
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

        public double UpdateProgress
        {
            get { return _updateProgress; }
            set
            {
                _updateProgress = value;
                OnPropertyChanged("UpdateProgress");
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

        public RelayCommand OkCommand { get; private set; }
        public RelayCommand CancelCommand { get; private set; }

        /// <summary>
        /// Only DeviceState changes on success; State is left as it was, so the view must react to
        /// DeviceState.
        /// </summary>
        private async void Cancel()
        {
            ServerResponse response = await App.Service.UpdateDeviceStatusAsync(App.SessionData.Email, App.SessionData.Password, DeviceId, DeviceState.Rejected);
            if (response.Error != null)
            {
                Message = (string) Application.Current.FindResource("GeneralMessage_ServerError");
                State = VisualState.Error;
            }
            else
            {
                DeviceState = DeviceState.Rejected;
            }
        }

        private async void Ok()
        {
            // Progress is reset before the first await, so a second run starts from zero.
            State = VisualState.Updating;
            UpdateProgress = 0;
            // The count is used only as the denominator of the progress percentage; a count of
            // zero makes the double division give NaN or infinity rather than throw.
            ServerResponse<int> countResponse = await App.Service.GetMessagesCountAsync(App.SessionData.DeviceId);
            if (countResponse.Error != null)
            {
                Message = (string)Application.Current.FindResource("GeneralMessage_ServerError");
                State = VisualState.Error;
                return;
            }
            int messagesCount = countResponse.Response;

            // Running total of headers processed, counted from each batch's length rather than
            // from the headers added.
            int updatedCount = 0;
            LightMessageHeaderDto[] headers;
            do
            {
                // The same request is sent on every pass; the loop ends when a batch comes back
                // empty or null, and any error aborts before the device is marked verified.
                ServerResponse<LightMessageHeaderDto[]> headersResponse = await App.Service.GetSourceDeviceMessageHeadersAsync(App.SessionData.DeviceId, DeviceId, 50);
                if (headersResponse.Error != null)
                {
                    Message = (string)Application.Current.FindResource("GeneralMessage_ServerError");
                    State = VisualState.Error;
                    return;
                }
                headers = headersResponse.Response;
                if (headers == null)
                {
                    break;
                }

                List<LightMessageHeaderDto> updatedHeaders = new List<LightMessageHeaderDto>();
                foreach (LightMessageHeaderDto sourceHeader in headers)
                {
                    // The header value is opened with the local private key to recover the
                    // message's session key.
                    CryptedData crypted = new CryptedData(sourceHeader.Value, null);
                    Crypto.Dencrypt<byte[]>(crypted, App.Storage.Keys.LocalKeys.Private);
                    byte[] sessionKey = crypted.SessionKey;
                    // A null payload means only the session key is encrypted, addressed to
                    // DeviceId with Key, so the message body is not touched.
                    var encrypted = Crypto.Encrypt<byte[]>(null, sessionKey, new Dictionary<Guid, byte[]> { { DeviceId, Key } });
                    foreach (KeyValuePair<Guid, byte[]> pair in encrypted.Headers)
                    {
                        // Each produced header keeps the source MessageId, so the new device's
                        // copy points at the same message.
                        updatedHeaders.Add(new LightMessageHeaderDto{MessageId = sourceHeader.MessageId, Value = pair.Value});
                    }
                }

                ServerResponse result = await App.Service.AddMessageHeadersAsync(DeviceId, updatedHeaders.ToArray());
                if (result.Error != null)
                {
                    Message = (string)Application.Current.FindResource("GeneralMessage_ServerError");
                    State = VisualState.Error;
                    return;
                }

                updatedCount += headers.Length;
                // For example, with 120 messages in batches of 50, 50 and 20, progress reads about
                // 41.7, 83.3 and 100.
                UpdateProgress = (double)updatedCount / messagesCount * 100;
            } while (headers.Length > 0);

            // This runs only after a null or empty batch ends the loop; an error on any batch
            // returns before the device is marked verified.
            ServerResponse response = await App.Service.UpdateDeviceStatusAsync(App.SessionData.Email, App.SessionData.Password, DeviceId, DeviceState.Verified);
            if (response.Error != null)
            {
                Message = (string)Application.Current.FindResource("GeneralMessage_ServerError");
                State = VisualState.Error;
            }
            else
            {
                DeviceState = DeviceState.Verified;
            }
        }
    }
}
