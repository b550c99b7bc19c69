/*
 * Wraps delegates as ICommand objects for WPF bindings. The plain version runs an Action with no
 * parameter; the generic one passes the command parameter cast to T. In both, Execute checks
 * CanExecute first and does nothing when it is false. Listeners learn of changes only when
 * RaiseCanExecuteChanged is called.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Welrora.Windows.Common
{
    public class RelayCommand : ICommand, INotifyPropertyChanged
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        /// <summary>
        /// Leaves both delegates unset, and CanExecute then reports true.
        /// </summary>
        public RelayCommand()
        {
        }

        public RelayCommand(Action execute) : this(execute, () => true)
        {
        }

        /// <summary>
        /// Both delegates are required here; the one-argument constructor supplies a predicate that
        /// always returns true.
        /// </summary>
        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");
            if (canExecute == null)
                throw new ArgumentNullException("canExecute");

            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public bool IsCanExecute
        { 
            get { return _canExecute == null || _canExecute(); }   
        }

        public void Execute(object parameter)
        {
            // The parameter is ignored, because the predicate takes none.
            if (CanExecute(null))
                _execute();
        }

        /// <summary>
        /// Raises both events, so ICommand sources and bindings on IsCanExecute both re-query.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
                CanExecuteChanged(this, EventArgs.Empty);

            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("IsCanExecute"));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public event EventHandler CanExecuteChanged;
        public RelayCommand() { }
        /// <summary>
        /// A null predicate makes the command always executable.
        /// </summary>
        public RelayCommand(Action<T> execute) : this(execute, null) { }
        public RelayCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter)
        {
            // The parameter must be a T, or null when T is a reference type; otherwise the cast
            // throws.
            return _canExecute == null || _canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            if (!CanExecute(parameter))
                return;

            _execute((T) parameter);
        }
    }
}
