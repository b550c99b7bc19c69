/*
 * Attached properties give a PasswordBox a Watermark string and a ShowWatermark flag that a style
 * or template can bind to. Setting Watermark on a box attaches its event handlers once, and a
 * static set records which boxes are hooked. From then on, ShowWatermark is false while the box
 * has focus and otherwise follows whether the password is empty. Unloaded detaches the
 * PasswordChanged and GotFocus handlers and drops the box from the set, and a later Loaded
 * attaches them again.
 */
using System.Linq;

namespace Welrora.Windows.Utilities
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Collections.Generic;

    public class PasswordBoxExtension
    {
        /// <summary>
        /// Boxes whose PasswordChanged and GotFocus handlers are currently attached. The static set
        /// keeps a reference to each box until that box's Unloaded handler removes it.
        /// </summary>
        private static HashSet<PasswordBox> _inistialised = new HashSet<PasswordBox>();
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.RegisterAttached(
           "Watermark",
           typeof(string),
           typeof(PasswordBoxExtension),
           new UIPropertyMetadata(null, WatermarkChanged));

        /// <summary>
        /// Output flag written only by the handlers below. It stays at its default of false until a
        /// Watermark is set on the box.
        /// </summary>
        public static readonly DependencyProperty ShowWatermarkProperty = DependencyProperty.RegisterAttached(
           "ShowWatermark",
           typeof(bool),
           typeof(PasswordBoxExtension),
           new UIPropertyMetadata(false));

        public static string GetWatermark(DependencyObject obj)
        {
            return (string)obj.GetValue(WatermarkProperty);
        }

        public static void SetWatermark(DependencyObject obj, string value)
        {
            obj.SetValue(WatermarkProperty, value);
        }

        public static bool GetShowWatermark(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowWatermarkProperty);
        }

        public static void SetShowWatermark(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowWatermarkProperty, value);
        }

        /// <summary>
        /// Runs each time the Watermark value changes on a box. The set check keeps repeated
        /// watermark changes from attaching the handlers a second time.
        /// </summary>
        static void WatermarkChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var pwdBox = obj as PasswordBox;
            CheckShowWatermark(pwdBox);

            if (!_inistialised.Contains(pwdBox))
            {
                pwdBox.PasswordChanged += new RoutedEventHandler(pwd_PasswordChanged);
                pwdBox.GotFocus += new RoutedEventHandler(pwd_GotFocus);
                pwdBox.LostFocus += new RoutedEventHandler(pwd_LostFocus);
                pwdBox.Unloaded += new RoutedEventHandler(pwd_Unloaded);
                pwdBox.Loaded += new RoutedEventHandler(pwd_Loaded);

                _inistialised.Add(pwdBox);
            }
        }

        static void pwd_Loaded(object sender, RoutedEventArgs e)
        {
            var pwdBox = sender as PasswordBox;
            // A box loaded again after Unloaded gets back the handlers that Unloaded removed.
            if (!_inistialised.Contains(pwdBox))
            {
                pwdBox.PasswordChanged += new RoutedEventHandler(pwd_PasswordChanged);
                pwdBox.GotFocus += new RoutedEventHandler(pwd_GotFocus);
                _inistialised.Add(pwdBox);
            }
            CheckShowWatermark(pwdBox);
        }

        static void pwd_LostFocus(object sender, RoutedEventArgs e)
        {
            var pwdBox = sender as PasswordBox;
            CheckShowWatermark(pwdBox);
        }

        static void pwd_GotFocus(object sender, RoutedEventArgs e)
        {
            var pwdBox = sender as PasswordBox;
            // Hides the watermark on focus even when the password is empty; LostFocus recomputes
            // the flag from the password afterwards.
            pwdBox.SetValue(ShowWatermarkProperty, false);
        }

        static void CheckShowWatermark(PasswordBox pwd)
        {
            // True only for an empty password, so typing one character hides the watermark and
            // deleting it shows the watermark again.
            pwd.SetValue(ShowWatermarkProperty, pwd.Password == string.Empty);
        }

        static void pwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var pwdBox = sender as PasswordBox;
            CheckShowWatermark(pwdBox);
        }

        /// <summary>
        /// Removes only the PasswordChanged and GotFocus handlers. LostFocus, Loaded and Unloaded
        /// stay attached, which lets pwd_Loaded restore the other two when the box is shown again.
        /// </summary>
        static void pwd_Unloaded(object sender, RoutedEventArgs e)
        {
            var pwdBox = sender as PasswordBox;
            pwdBox.PasswordChanged -= new RoutedEventHandler(pwd_PasswordChanged);
            pwdBox.GotFocus -= new RoutedEventHandler(pwd_GotFocus);
            _inistialised.Remove(pwdBox);
        }
    }

}
