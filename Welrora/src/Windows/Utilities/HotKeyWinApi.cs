/*
 * Declares the user32 functions that register and unregister system-wide hot keys. The WPF
 * ModifierKeys and WinForms Keys values are passed straight through as the native modifier and
 * virtual-key arguments.
 */
using System;
using System.Windows.Input;
using Keys = System.Windows.Forms.Keys;
using System.Runtime.InteropServices;
using System.Windows;

namespace Welrora.Windows.Utilities
{
    internal class HotKeyWinApi
    {
        #region Constants
        /// <summary>
        /// Message number that a window procedure receives when a registered hot key is pressed.
        /// </summary>
        public const int WmHotKey = 0x312;
        #endregion

        #region Public Methods
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool RegisterHotKey(
              IntPtr hWnd,
              int id,
              ModifierKeys fsModifiers,
              Keys vk);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);
        #endregion
    }
}
