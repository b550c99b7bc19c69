using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Welrora.Core.Extensions;
using Welrora.Windows.Common;
using Welrora.Windows.Utilities;
using Keys = System.Windows.Forms.Keys;

namespace Welrora.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml. Closing from the title bar hides it to the tray; only
    /// MainWindow.Close really closes it. Ctrl+Alt+E encrypts or decrypts the clipboard's text, and
    /// files dropped on the window are encrypted beside themselves.
    /// </summary>
    public partial class MainWindow
    {
        private const int HotKeyId = 1;

        private HwndSource _source;
        private bool _closing;

        public MainWindow()
        {
            InitializeComponent();
            DataContext = App.ViewModels.MainViewModel;
            Application.Current.MainWindow = this;
            IsVisibleChanged += App.ViewModels.NotifyIconViewModel.MainWindow_IsVisibleChanged;
            Loaded += MainWindow_Loaded;
            Drop += MainWindow_Drop;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            App.ViewModels.MainViewModel.Init();
        }

        /// <summary>
        /// Closes the window for real, where the title bar only hides it.
        /// </summary>
        public new void Close()
        {
            _closing = true;
            base.Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!_closing)
            {
                e.Cancel = true;
                Hide();
            }

            base.OnClosing(e);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            var handle = new WindowInteropHelper(this).Handle;
            _source = HwndSource.FromHwnd(handle);
            _source.AddHook(WndProc);
            HotKeyWinApi.RegisterHotKey(handle, HotKeyId, ModifierKeys.Control | ModifierKeys.Alt, Keys.E);
        }

        protected override void OnClosed(EventArgs e)
        {
            if (_source != null)
            {
                HotKeyWinApi.UnregisterHotKey(_source.Handle, HotKeyId);
                _source.RemoveHook(WndProc);
                _source = null;
            }

            base.OnClosed(e);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == HotKeyWinApi.WmHotKey && wParam.ToInt32() == HotKeyId)
            {
                ProcessClipboard();
                handled = true;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// A message id on the clipboard is replaced by the decrypted text; any other text is
        /// encrypted, registered and replaced by its message id.
        /// </summary>
        private async void ProcessClipboard()
        {
            if (!Clipboard.ContainsText())
                return;

            var text = Clipboard.GetText();
            Guid messageId;
            if (Guid.TryParse(text.Trim(), out messageId))
            {
                var message = await App.ViewModels.MainViewModel.DecryptMessage(messageId.ToString());
                if (message != null)
                    Clipboard.SetText(message);
            }
            else
            {
                var encrypted = await App.ViewModels.MainViewModel.EncryptAndRegisterMessage(text);
                if (encrypted != null)
                    Clipboard.SetText(encrypted.Id);
            }
        }

        /// <summary>
        /// Each dropped file is written beside itself as file.crym: the encrypted body followed by
        /// the 16 bytes of the message id, the layout App.OpenCpyptedFile reads.
        /// </summary>
        private async void MainWindow_Drop(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
                return;

            foreach (var file in (string[])e.Data.GetData(DataFormats.FileDrop))
            {
                var encrypted = await App.ViewModels.MainViewModel.EncryptAndRegisterFile(File.ReadAllBytes(file), Path.GetFileName(file));
                if (encrypted == null)
                    continue;

                var idBytes = Guid.Parse(encrypted.Id).ToByteArray();
                File.WriteAllBytes(file + Constants.Extension.Crypted, encrypted.Message.AddArray(idBytes, 0, idBytes.Length - 1));
            }
        }
    }
}
