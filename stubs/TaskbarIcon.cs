// Stand-in for the Hardcodet.NotifyIcon.Wpf package, which the package registry does not serve.
// The client keeps its TaskbarIcon type under the old namespace; every call is handed on to the
// TaskbarIcon of H.NotifyIcon.Wpf, which has the same members.
using System;
using System.Windows;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : H.NotifyIcon.TaskbarIcon
    {
        /// <summary>
        /// The icon is declared in the application's resources, outside any visual tree, where
        /// H.NotifyIcon creates it only when asked.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            ForceCreate(false);
        }

        public static new TaskbarIcon GetParentTaskbarIcon(DependencyObject element)
        {
            return H.NotifyIcon.TaskbarIcon.GetParentTaskbarIcon(element) as TaskbarIcon;
        }
    }
}
