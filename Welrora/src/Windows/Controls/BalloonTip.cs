/*
 * A content control with a Title and a CloseCommand, shown as a balloon by a TaskbarIcon from the
 * Hardcodet library. The constructor points CloseCommand at Close. Close finds the TaskbarIcon
 * that hosts this balloon and asks it to close its balloon. The template declares one part,
 * PART_Indent.
 */
using Welrora.Windows.Common;
using Hardcodet.Wpf.TaskbarNotification;
using System.Windows;
using System.Windows.Controls;

namespace Welrora.Windows.Controls
{
    [TemplatePart(Name = "PART_Indent", Type = typeof(FrameworkElement))]
    internal class BalloonTip : ContentControl
    {
        public static readonly DependencyProperty CloseCommandProperty =
           DependencyProperty.Register("CloseCommand", typeof(RelayCommand), typeof(BalloonTip), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(BalloonTip), new PropertyMetadata(null));

        public BalloonTip()
        {
            // Setting DefaultStyleKey to the control's own type makes WPF apply the default style
            // keyed by BalloonTip.
            DefaultStyleKey = typeof(BalloonTip);
            // The command is created for each instance, so each balloon closes the balloon of its
            // own host icon.
            CloseCommand = new RelayCommand(Close);
        }

        public RelayCommand CloseCommand
        {
            get { return (RelayCommand)GetValue(CloseCommandProperty); }
            set { SetValue(CloseCommandProperty, value); }
        }

        private void Close()
        {
            TaskbarIcon taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
            taskbarIcon.CloseBalloon();
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
    }
}
