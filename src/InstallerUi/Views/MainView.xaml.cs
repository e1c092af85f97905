/*
 * Hosts the installer's main window and lets bordered dialogs placed on a canvas be dragged within
 * it. Pressing on a dialog border takes mouse capture and records the start point, each move
 * shifts the border by the pointer's change since the last event, and releasing applies a last
 * move and frees capture. Moves are clamped to the canvas, and an edge acts as a stop while the
 * pointer stays within the fuzz margin of it. Pressing on the drag grid drags the whole window,
 * but only when no dialog holds capture.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using InstallerUI.ViewModels;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerUI.Views
{
    /// <summary>
    /// Main View Definition
    /// </summary>
    [Export("MainView", typeof(Window))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class MainView : Window
    {
        /// <summary>
        /// How close should the border be to the edges before snapping.
        /// </summary>
        private static double fuzz = 40;
        /// <summary>
        /// The last position of the mouse.
        /// </summary>
        private Point _lastPoint;
        /// <summary>
        /// Enum for checking bounded status.
        /// </summary>
        private enum Bounded { MIN, MAX, NONE};

        /// <summary>
        /// Constructor for MainView.
        /// </summary>
        /// <param name="viewModel">The attached ViewModel..</param>
        /// <param name="engine">Engine from the bootstrapper</param>
        [ImportingConstructor]
        public MainView(ViewModels.MainViewModel viewModel, Engine engine)
        {
            // Loaded removes the bootstrapper splash once the window is shown; Closed ends this
            // thread's dispatcher loop, so closing the window ends the UI thread.
            Loaded += (sender, e) => engine.CloseSplashScreen();
            Closed += (sender, e) => { Dispatcher.InvokeShutdown(); };
            InitializeComponent();
            // The capture check stops a window drag from starting while a dialog border holds the
            // mouse during its own drag.
            dragGrid.MouseLeftButtonDown += (o, e) => { if (Mouse.Captured == null) { DragMove(); } };
        }

        #region Event Handlers

        /// <summary>
        /// Event handler for a UI control becoming visible.
        /// </summary>
        /// <param name="sender">Reference to the UI control.</param>
        /// <param name="e">Information about the dependency property change.</param>
        private void Border_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Border thisCtrl = (Border)sender;
            if (thisCtrl != null)
            {
                // The cast assumes the border sits directly in a Canvas. Example: canvas 600 wide
                // and border 400 wide gives left 100, which centres it.
                Canvas topCanvas = (Canvas)(thisCtrl.Parent);
                // A border that was Collapsed has never been measured: lay it out first, so its
                // ActualWidth and ActualHeight are its real size rather than 0.
                if (thisCtrl.IsVisible) { thisCtrl.UpdateLayout(); }
                Canvas.SetLeft(thisCtrl, (topCanvas.ActualWidth - thisCtrl.ActualWidth) / 2);
                Canvas.SetTop(thisCtrl, (topCanvas.ActualHeight - thisCtrl.ActualHeight) / 2);
            }
        }

        /// <summary>
        /// Event handler for mouse-down events.
        /// </summary>
        /// <param name="sender">Reference to the UI control receiving the event.</param>
        /// <param name="e">Information about the event.</param>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border thisCtrl = (Border)sender;
            // The start point is taken relative to the parent canvas, the same space that Move
            // measures in, so the deltas match.
            _lastPoint = e.GetPosition((IInputElement)thisCtrl.Parent);
            // Capture keeps move and up events coming to this border even when the pointer runs
            // ahead of it.
            thisCtrl.CaptureMouse();
        }

        /// <summary>
        /// Event handler for mouse-up events.
        /// </summary>
        /// <param name="sender">Reference to the UI control receiving the event.</param>
        /// <param name="e">Information about the event.</param>
        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Border thisCtrl = (Border)sender;
            if (thisCtrl.IsMouseCaptured)
            {
                // The final move is applied before capture is released, because Move is skipped
                // once IsMouseCaptured is false.
                Move(thisCtrl, e.GetPosition((IInputElement)thisCtrl.Parent));
                thisCtrl.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Event handler for mouse-move events.
        /// </summary>
        /// <param name="sender">Reference to the UI control receiving the event.</param>
        /// <param name="e">Information about the event.</param>
        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
            Border thisCtrl = (Border)sender;
            // Both capture and a held left button are needed, so a move after a lost button-up
            // does nothing.
            if (thisCtrl.IsMouseCaptured && (e.LeftButton == MouseButtonState.Pressed))
            {
                Move(thisCtrl, e.GetPosition((IInputElement)thisCtrl.Parent));
            }
        }

        #endregion

        /// <summary>
        /// Movement handling code.
        /// </summary>
        /// <param name="ctrl">The UI control being moved.</param>
        /// <param name="mousePosition">The mouse pointer coordinates.</param>
        private void Move(Border ctrl, Point mousePosition)
        {
            Canvas parent = (Canvas)ctrl.Parent;
            double horz, vert;
            horz = Canvas.GetLeft(ctrl);
            // Clamps the current position only to learn whether it already sits on an edge.
            // Example: canvas 800, border 300, left 500 gives MAX. A pointer at X 780 is not below
            // 760, so the horizontal move is skipped. Once the pointer comes back under 760,
            // movement resumes.
            Bounded bounds = Clamp(ref horz, 0, parent.ActualWidth - ctrl.ActualWidth);
            if (mousePosition.X < parent.ActualWidth - fuzz || bounds != Bounded.MAX)
            {
                if (mousePosition.X > fuzz || bounds != Bounded.MIN)
                {
                    horz += mousePosition.X - _lastPoint.X;
                    // The second clamp keeps the new position between 0 and canvas width minus
                    // border width after adding the delta.
                    Clamp(ref horz, 0, parent.ActualWidth - ctrl.ActualWidth);
                    Canvas.SetLeft(ctrl, horz);
                }
            }
            vert = Canvas.GetTop(ctrl);
            bounds = Clamp(ref vert, 0, parent.ActualHeight - ctrl.ActualHeight);
            if (mousePosition.Y < parent.ActualHeight - fuzz || bounds != Bounded.MAX)
            {
                // Same rule as the horizontal axis: with the border on the top edge and the
                // pointer within fuzz of the top, the vertical move is skipped.
                if (mousePosition.Y > fuzz || bounds != Bounded.MIN)
                {
                    vert += mousePosition.Y - _lastPoint.Y;
                    Clamp(ref vert, 0, parent.ActualHeight - ctrl.ActualHeight);
                    Canvas.SetTop(ctrl, vert);
                }
            }
            // Updated even when an axis was skipped, so later deltas don't replay the motion made
            // while pinned against an edge.
            _lastPoint = mousePosition;
        }

        /// <summary>
        /// Helper method to clamp a value within a specified range.
        /// </summary>
        /// <param name="value">The value to clamp.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <returns>The bounded state.</returns>
        private Bounded Clamp(ref double value, double min, double max)
        {
            // The min test comes first, so when max is below min (a border larger than its canvas)
            // the value becomes min and MIN is returned. A value exactly on a bound counts as
            // bounded. Example: -5 with min 0 becomes 0, MIN.
            if (value <= min)
            {
                value = min;
                return Bounded.MIN;
            }
            if (value >= max)
            {
                value = max;
                return Bounded.MAX;
            }
            return Bounded.NONE;
        }
    }
}
