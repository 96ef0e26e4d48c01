/*
 * Turns a control's painting off and on by sending WM_SETREDRAW through user32 SendMessage, so
 * many changes can be made before one repaint. SuspendRedraw stops painting until ResumeRedraw or
 * SetRedraw enables it again.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace App.Inventory
{
    public static class ControlRedrawExtensions
    {
        private const int WM_SETREDRAW = 11;

        [DllImport("user32.dll", EntryPoint = "SendMessageA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        public static void SuspendRedraw(this Control control)
        {
            // A wParam of 0 disables redrawing for the control's window.
            SendMessage(control.Handle, WM_SETREDRAW, 0, 0);
        }
        public static void ResumeRedraw(this Control control)
        {
            SetRedraw(control, true);
        }

        public static void SetRedraw(this Control control, bool refresh)
        {
            // wParam 1 re-enables redrawing whatever refresh is; refresh only decides whether
            // Refresh repaints at once.
            SendMessage(control.Handle, WM_SETREDRAW, 1, 0);
            if (refresh)
            {
                control.Refresh();
            }
        }
    }
}
