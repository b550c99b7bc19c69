/*
 * Shows an about window that is bound to itself, displays the product version, and closes on any
 * mouse button release. Each time it is activated, it captures the mouse for its subtree, so a
 * click made even outside the window reaches its MouseUp handler.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Welrora.Windows.Windows
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow
    {
        public AboutWindow()
        {
            InitializeComponent();
            MouseUp += AboutWindow_MouseUp;
            Activated += AboutWindow_Activated;
            DataContext = this;
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            var fvi = FileVersionInfo.GetVersionInfo(executingAssembly.Location);
            Version = string.Format("{0}.{1}.{2}", fvi.ProductMajorPart, fvi.ProductMinorPart, fvi.ProductBuildPart);
        }

        public string Version { get; set; }

        void AboutWindow_Activated(object sender, EventArgs e)
        {
            Mouse.Capture(this, CaptureMode.SubTree);
        }

        private void AboutWindow_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
