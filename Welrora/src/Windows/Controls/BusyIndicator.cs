/*
 * Hides a panel's children while it is busy and shows a BusyIndicator over them, driven by the
 * attached IsBusy property. When IsBusy becomes true on a Panel, IsBusyChanged records each
 * child's opacity and sets it to zero. It then appends a 1x1 Canvas that hosts a new indicator.
 * The static _hiddenElements map keeps this record until IsBusy becomes false; then the opacities
 * are restored and the canvas is removed.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Welrora.Windows.Controls
{
    /// <summary>
    /// Custom control that allows to hide all UIElements inside a panel and display a busy indicator.
    /// </summary>
    public class BusyIndicator : Control
    {
        #region Busy logic

        /// <summary>
        /// Dependency property for Text.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(BusyIndicator), new PropertyMetadata(null));

        /// <summary>
        /// Dependency property for BusyText.
        /// </summary>
        public static readonly DependencyProperty BusyTextProperty =
            DependencyProperty.RegisterAttached("BusyText", typeof(string), typeof(BusyIndicator), new PropertyMetadata(null));

        /// <summary>
        /// Dependency property for IsBusy.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.RegisterAttached("IsBusy", typeof(bool), typeof(BusyIndicator),
                new PropertyMetadata(false, IsBusyChanged));

        /// <summary>
        /// Keeps track of which elements are hidden when IsBusy is true, and which opacity they had before.
        /// </summary>
        private static Dictionary<Panel, BusyPanelInfo> _hiddenElements = new Dictionary<Panel, BusyPanelInfo>();


        /// <summary>
        /// Per-panel record holding the canvas that was added to the panel, so it can be removed
        /// later, and the children it hid.
        /// </summary>
        private struct BusyPanelInfo
        {
            public List<BusyPanelChildInfo> Children;
            public Canvas BusyIndicatorPanel;

            public BusyPanelInfo(Canvas busyIndicatorPanel, List<BusyPanelChildInfo> children)
            {
                Children = children;
                BusyIndicatorPanel = busyIndicatorPanel;
            }
        }

        /// <summary>
        /// One hidden child and the opacity it had before it was hidden; that value is put back
        /// unchanged when busy ends.
        /// </summary>
        private struct BusyPanelChildInfo
        {
            public UIElement Element;
            public double Opacity;

            public BusyPanelChildInfo(UIElement element, double opacity)
            {
                Element = element;
                Opacity = opacity;
            }
        }

        /// <summary>
        /// Handler for the value change of the IsBusy dependency property.
        /// </summary>
        private static void IsBusyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only Panel targets are handled; on any other element IsBusy is stored but nothing on
            // screen changes.
            var panel = d as Panel;
            if (panel != null)
            {
                if ((bool)e.NewValue)
                {
                    // A panel already in the map is skipped, so a repeated true keeps the existing
                    // indicator and the saved opacities.
                    if (!_hiddenElements.ContainsKey(panel))
                    {
                        List<BusyPanelChildInfo> childrenInfo = new List<BusyPanelChildInfo>();

                        foreach (UIElement child in panel.Children)
                        {
                            childrenInfo.Add(new BusyPanelChildInfo(child, child.Opacity));
                            // With opacity at zero each child keeps its place in layout, so the
                            // panel keeps its size while busy.
                            child.Opacity = 0;
                        }

                        BusyIndicator busyIndicator = new BusyIndicator();

                        // BusyText is read only here, so changing it later does not update an
                        // indicator that is already shown.
                        var busyText = panel.GetValue(BusyTextProperty);
                        if (busyText != null)
                            busyIndicator.Text = busyText.ToString();

                        Canvas indicatorPanel = new Canvas();
                        // The canvas is only 1x1 so it hardly affects layout; the indicator is
                        // placed relative to it through Canvas.Top and Canvas.Left, which may be
                        // negative.
                        indicatorPanel.Width = 1;
                        indicatorPanel.Height = 1;

                        // Offsets are computed once, on Loaded, from the ActualWidth and
                        // ActualHeight of that moment, so a later resize does not move the
                        // indicator. Panels other than StackPanel and Grid get no offsets.
                        busyIndicator.Loaded += (sender, args) =>
                        {
                            if (panel is StackPanel)
                            {
                                indicatorPanel.VerticalAlignment = VerticalAlignment.Bottom;
                                indicatorPanel.HorizontalAlignment = HorizontalAlignment.Right;

                                // For a StackPanel the canvas is aligned bottom-right and the
                                // indicator is shifted up and left: for a 200x100 panel and a
                                // 40x20 indicator, Top = -(50+10) = -60 and Left = -(100+20) =
                                // -120.
                                busyIndicator.SetValue(Canvas.TopProperty, -(panel.ActualHeight / 2 + busyIndicator.ActualHeight / 2));
                                busyIndicator.SetValue(Canvas.LeftProperty, -(panel.ActualWidth / 2 + busyIndicator.ActualWidth / 2));

                            }
                            else if (panel is Grid)
                            {
                                indicatorPanel.VerticalAlignment = VerticalAlignment.Top;
                                indicatorPanel.HorizontalAlignment = HorizontalAlignment.Left;

                                // In a Grid the canvas sits top-left in its cell, so these offsets
                                // center the indicator: for a 200x100 panel and a 40x20 indicator,
                                // Top = 50-10 = 40 and Left = 100-20 = 80.
                                busyIndicator.SetValue(Canvas.TopProperty, panel.ActualHeight / 2 - busyIndicator.ActualHeight / 2);
                                busyIndicator.SetValue(Canvas.LeftProperty, panel.ActualWidth / 2 - busyIndicator.ActualWidth / 2);
                            }
                        };

                        indicatorPanel.Children.Add(busyIndicator);

                        _hiddenElements.Add(panel, new BusyPanelInfo(indicatorPanel, childrenInfo));
                        panel.Children.Add(indicatorPanel);
                    }
                }
                else
                {
                    // Turning busy off for a panel that is not in the map does nothing.
                    if (_hiddenElements.ContainsKey(panel))
                    {
                        var panelInfo = _hiddenElements[panel];
                        foreach (var childInfo in panelInfo.Children)
                        {
                            // Only the children recorded when busy began are restored; elements
                            // added while busy were never hidden and are left as they are.
                            childInfo.Element.Opacity = childInfo.Opacity;
                        }

                        // Removing the entry also releases the static map's reference to the
                        // panel.
                        _hiddenElements.Remove(panel);
                        panel.Children.Remove(panelInfo.BusyIndicatorPanel);
                    }
                }
            }
        }

        /// <summary>
        /// Sets value of the IsBusy dependency property.
        /// </summary>
        public static void SetIsBusy(UIElement element, bool value)
        {
            element.SetValue(IsBusyProperty, value);
        }

        /// <summary>
        /// Gets value of the IsBusy dependency property.
        /// </summary>        
        public static bool GetIsBusy(UIElement element)
        {
            return (bool)element.GetValue(IsBusyProperty);
        }


        /// <summary>
        /// Sets value of the BusyText dependency property.
        /// </summary>
        public static void SetBusyText(UIElement element, string value)
        {
            element.SetValue(BusyTextProperty, value);
        }

        /// <summary>
        /// Gets value of the BusyText dependency property.
        /// </summary>        
        public static string GetBusyText(UIElement element)
        {
            return (string)element.GetValue(BusyTextProperty);
        }

        #endregion

        /// <summary>
        /// Gets/sets busy text. Should be bound to BusyText property;
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
