/*
 * Code-behind for a resource dictionary whose window template draws its own title bar, buttons and
 * resize borders. Each event handler starts from the template element that raised the event and
 * finds the owning Window through ForWindowFromTemplate. It then closes, minimizes, toggles
 * maximize, moves the window or sends it SC_KEYMENU. A resize sends WM_SYSCOMMAND with SC_SIZE
 * plus a SizingAction value through SendMessage from user32, so the system carries out the drag.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace QuaneTia.Styles
{
    internal static class LocalExtensions
    {
        /// <summary>
        /// Walks up the visual tree from the element's parent and runs the action on the first
        /// Window ancestor. The starting element itself is never tested, and nothing runs when the
        /// object is not a DependencyObject or no Window is found.
        /// </summary>
        public static void ForWindowFromChild(this object childDependencyObject, Action<Window> action)
        {
            DependencyObject vmReference = childDependencyObject as DependencyObject;
            while (vmReference != null)
            {
                vmReference = VisualTreeHelper.GetParent(vmReference);
                if (vmReference is Window)
                {
                    action.Invoke(vmReference as Window);
                    return;
                }
            }
        }

        /// <summary>
        /// Runs the action only when the element's TemplatedParent is a Window, which holds for
        /// elements placed directly in the window's own template. The sender must be a
        /// FrameworkElement, or reading TemplatedParent throws.
        /// </summary>
        public static void ForWindowFromTemplate(this object templateFrameworkElement, Action<Window> action)
        {
            Window window = (templateFrameworkElement as FrameworkElement).TemplatedParent as Window;
            if (window != null)
            {
                action.Invoke(window);
            }
        }

        /// <summary>
        /// The handle is IntPtr.Zero until the window's native source has been created.
        /// </summary>
        public static IntPtr GetWindowHandle(this Window window)
        {
            return new WindowInteropHelper(window).Handle;
        }
    }
    public partial class JaldalixWinTemplate : ResourceDictionary
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// DragSize adds each value to SC_SIZE to choose the edge or corner, so SouthEast, which is
        /// 8, sends 61448.
        /// </summary>
        public enum SizingAction
        {
            North = 3,
            South = 6,
            East = 2,
            West = 1,
            NorthEast = 5,
            NorthWest = 4,
            SouthEast = 8,
            SouthWest = 7,
        }

        private void OnSizeSouth(object sender, MouseButtonEventArgs e){ OnSize(sender, SizingAction.South); }
        private void OnSizeNorth(object sender, MouseButtonEventArgs e){ OnSize(sender, SizingAction.North); }
        private void OnSizeEast(object sender, MouseButtonEventArgs e){ OnSize(sender, SizingAction.East); }
        private void OnSizeWest(object sender, MouseButtonEventArgs e){ OnSize(sender, SizingAction.West); }
        private void OnSizeNorthWest(object sender, MouseButtonEventArgs e){ OnSize(sender, SizingAction.NorthWest); }
        private void OnSizeNorthEast(object sender, MouseButtonEventArgs e){ OnSize(sender, SizingAction.NorthEast); }
        private void OnSizeSouthEast(object sender, MouseButtonEventArgs e){ OnSize(sender, SizingAction.SouthEast); }
        private void OnSizeSouthWest(object sender, MouseButtonEventArgs e){ OnSize(sender, SizingAction.SouthWest); }

        /// <summary>
        /// A resize starts only while the left button is down and the window is in Normal state, so
        /// a maximized or minimized window is never resized.
        /// </summary>
        private void OnSize(object sender, SizingAction action)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                sender.ForWindowFromTemplate(w => {
                    if (w.WindowState == WindowState.Normal) {
                        DragSize(w.GetWindowHandle(), action);
                    }
                });
            }
        }

        private void IconMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double click on the icon closes the window, while a single click sends SC_KEYMENU
            // to it instead.
            if (e.ClickCount > 1)
            {
                sender.ForWindowFromTemplate((w) => {
                    w.Close();
                });
            }
            else
            {
                sender.ForWindowFromTemplate((w) => {
                    IntPtr handle = w.GetWindowHandle();
                    SendMessage(handle, WM_SYSCOMMAND, SC_KEYMENU, 32);
                });
            }
        }

        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            sender.ForWindowFromTemplate((w) => {
                w.Close();
            });
        }

        private void MinButtonClick(object sender, RoutedEventArgs e)
        {
            sender.ForWindowFromTemplate((w) => {
                w.WindowState = WindowState.Minimized;
            });
        }

        private void MaxButtonClick(object sender, RoutedEventArgs e)
        {
            sender.ForWindowFromTemplate((w) => {
                w.WindowState = (w.WindowState == WindowState.Maximized) ?
                    WindowState.Normal : WindowState.Maximized;
            });
        }

        private void TitleBarMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount > 1)
            {
                // A double click on the title bar reuses the maximize toggle.
                MaxButtonClick(sender, e);
            }
            else if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove throws unless the left button is down, which is why it runs only in
                // this branch.
                sender.ForWindowFromTemplate((w) => {
                    w.DragMove();
                });                
            }
        }

        /// <summary>
        /// Dragging a maximized window first restores it to Normal and then continues as a move,
        /// keeping the cursor at the same relative spot across the title bar.
        /// </summary>
        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                sender.ForWindowFromTemplate((w) => {
                    if (w.WindowState == WindowState.Maximized)
                    {
                        w.BeginInit();
                        // The 40-unit offset trims each side, and Math.Max keeps both widths at
                        // least 40, so the ratio below never divides by zero.
                        double offset = 40;
                        var point = e.MouseDevice.GetPosition(w);
                        //original width of window
                        double originalWindowWidth = Math.Max(w.ActualWidth - 2 * offset, offset);
                        //recalculate size
                        w.WindowState = WindowState.Normal;
                        // Example: widths of 1920 while maximized and 1000 once restored give 1840
                        // and 920, and a cursor at X 960 then puts Left at (960 - 40) * (1 - 920 /
                        // 1840) = 460.
                        double newWindowWidth = Math.Max(w.ActualWidth - 2 * offset, offset);

                        //this will make sure the window doesn't jump around when going to normal state
                        w.Left = (point.X - offset) * (1 - newWindowWidth / originalWindowWidth);
                        w.Top = -7;
                        // EndInit closes the batch opened by BeginInit before DragMove starts the
                        // move.
                        w.EndInit();
                        w.DragMove();
                    }
                });
            }
        }

        private const int WM_SYSCOMMAND = 274;
        private const int SC_SIZE = 61440;
        private const int SC_KEYMENU = 61696;

        /// <summary>
        /// SendMessage returns only after the window has handled the message, so the second message
        /// is sent once the sizing command has returned.
        /// </summary>
        private void DragSize(IntPtr handle, SizingAction sizingAction)
        {
            SendMessage(handle, WM_SYSCOMMAND, SC_SIZE + (int)sizingAction, IntPtr.Zero);
            SendMessage(handle, 0x0202, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
