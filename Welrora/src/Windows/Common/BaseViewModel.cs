/*
 * Base for view models: it raises PropertyChanged with the caller's member name, and IsBusy
 * notifies only on a real change.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Welrora.Windows.Common
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        private bool _isBusy;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (value == _isBusy) return;
                _isBusy = value;
                OnPropertyChanged();
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is copied first, so an unsubscribe between the null check and the call
            // cannot cause a null call.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
