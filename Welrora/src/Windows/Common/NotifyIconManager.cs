/*
 * Shows error and message balloons on a tray icon, each styled from application resources and
 * closed by the icon after 3000 ms. Moving the mouse over a balloon resets the icon's close timer
 * and restarts one shared one-shot timer. That timer collapses the balloon 3 s after the last
 * move. Clicking a balloon collapses it and runs the activate-window command. ShowError builds its
 * balloon through App.DispatcherInvoke, while both ShowMessage overloads build theirs on the
 * calling thread.
 */
using Welrora.Windows.Controls;
using Hardcodet.Wpf.TaskbarNotification;
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Threading;


namespace Welrora.Windows.Common
{
	public class NotifyIconManager : IDisposable
	{
		private TaskbarIcon _taskbarIcon;
		private Timer _timer;
		public NotifyIconManager(TaskbarIcon taskbarIcon)
		{
			_taskbarIcon = taskbarIcon;
		}

		public void ShowError(string title, string message)
		{
			App.DispatcherInvoke(() =>
			{
				var customBalloon = new BalloonTip
				{
					Title = title,
					Content = message,
					Style = (Style)Application.Current.Resources["ErrorBalloonTipStyle"],
				};

				customBalloon.MouseMove += balloon_MouseMove;
				customBalloon.MouseLeftButtonDown += balloon_MouseLeftButtonDown;

				_taskbarIcon.ShowCustomBalloon(customBalloon, PopupAnimation.Slide, 3000);
			});
		}

		/// <summary>
		/// The balloon is hidden first, then the main window is brought up through the view model
		/// command.
		/// </summary>
		private void balloon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			((FrameworkElement)sender).Visibility = Visibility.Collapsed;
			App.ViewModels.NotifyIconViewModel.ActivateWindowCommand.Execute(null);
		}

		public void ShowMessage(string title, string message)
		{
			var customBalloon = new BalloonTip
			{
				Title = title,
				Content = message,
				Style = (Style)Application.Current.Resources["MessageBalloonTipStyle"],
			};

			customBalloon.MouseMove += balloon_MouseMove;
			customBalloon.MouseLeftButtonDown += balloon_MouseLeftButtonDown;

			_taskbarIcon.ShowCustomBalloon(customBalloon, PopupAnimation.Slide, 3000);
		}

		/// <summary>
		/// Non-string content is rendered with the EncrypedForContactsDataTemplate and 6 units of
		/// top and bottom padding.
		/// </summary>
		public void ShowMessage(string title, object content)
		{
			var customBalloon = new BalloonTip
			{
				Title = title,
				Content = content,
				Style = (Style)Application.Current.Resources["MessageBalloonTipStyle"],
				ContentTemplate = (DataTemplate)Application.Current.Resources["EncrypedForContactsDataTemplate"],
				Padding = new Thickness(0, 6, 0, 6)
			};

			customBalloon.MouseMove += balloon_MouseMove;
			customBalloon.MouseLeftButtonDown += balloon_MouseLeftButtonDown;

			_taskbarIcon.ShowCustomBalloon(customBalloon, PopupAnimation.Slide, 3000);
		}

		/// <summary>
		/// Each move disposes the previous timer before creating a new one. Only the countdown
		/// started by the latest move survives.
		/// </summary>
		void balloon_MouseMove(object sender, MouseEventArgs e)
		{
			_taskbarIcon.ResetBalloonCloseTimer();
			if (_timer != null)
			{
				_timer.Dispose();
			}

			_timer = new Timer(x =>
			{
				if (_timer != null)
				{
					_timer.Dispose();
				}
				// The timer callback runs off the UI thread, so the visibility change is sent to
				// the application dispatcher.
				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					((FrameworkElement)sender).Visibility = Visibility.Collapsed;
				}));
			});
			// A due time of 3000 ms with a period of 0 fires the callback exactly once.
			_timer.Change(3000, 0);
		}

		/// <summary>
		/// Disposing this manager also disposes the TaskbarIcon passed to the constructor.
		/// </summary>
		public void Dispose()
		{
			_taskbarIcon.Dispose();
		}
	}
}
