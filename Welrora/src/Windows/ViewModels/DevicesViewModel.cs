/*
 * Loads the session user's devices from the service on a background task and exposes them as a
 * bindable collection of DeviceViewModel items. IsBusy stays true for the duration of Init.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Welrora.Windows.ViewModels
{
    public class DevicesViewModel : Common.BaseViewModel
    {
        private ObservableCollection<DeviceViewModel> _devices;
        
        public async void Init()
        {
            IsBusy = true;
            Devices = await LoadUnverifiedDevices();
            IsBusy = false;
        }

        public ObservableCollection<DeviceViewModel> Devices
        {
            get { return _devices; }
            set
            {
                _devices = value;
                OnPropertyChanged("Devices");
            }
        }

        private async static Task<ObservableCollection<DeviceViewModel>> LoadUnverifiedDevices()
        {
            return await Task.Factory.StartNew(() =>
            {
                var result = App.Service.GetDevices(App.SessionData.Email, App.SessionData.Password);
                // On a service error or an empty list the task yields null, so Devices becomes
                // null rather than an empty collection. Every returned device is mapped, with no
                // filtering here.
                if (result.Error == null && result.Response.Length > 0)
                    return new ObservableCollection<DeviceViewModel>(result.Response.Select(x => new DeviceViewModel
                    {
                        DeviceId = x.Id,
                        DeviceName = x.Name,
                        Key = x.Key,
                        DeviceState = x.State,
                        DeviceType = x.Type
                    }));
                return null;
            });
        }
    }
}
