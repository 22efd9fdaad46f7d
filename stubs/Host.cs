// Stand-in for the host program's object model: only what src/ and the example host call.
// It is not the host; plexiglass and help are console lines saying what the host would do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Sony.Vegas
{
    public static class MasteringSuite
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;
        }

        [DllImport("user32.dll")]
        public static extern bool GetClientRect(IntPtr hWnd, out RECT rect);

        [DllImport("user32.dll", EntryPoint = "ClientToScreen")]
        static extern bool ClientToScreenNative(IntPtr hWnd, ref POINT point);

        /// <summary>
        /// Gives the screen position of the client area's origin.
        /// </summary>
        public static bool ClientToScreen(IntPtr hWnd, out POINT point)
        {
            point = new POINT();
            return ClientToScreenNative(hWnd, ref point);
        }
    }

    /// <summary>
    /// One entry of the host's bubble table; the rectangle is the target in client pixels.
    /// </summary>
    public class HelpBubbleEntry
    {
        public MasteringSuite.RECT Rect;
        public bool Visible;
        public UInt32 ArrowLength;
        public UInt32 HelpID;
        public string Text;
        public UInt32 Orientation;
    }

    /// <summary>
    /// The host's interface, made for its main window.
    /// </summary>
    public class VegasCOM
    {
        private IntPtr m_mainWindow;
        public List<HelpBubbleEntry> HelpBubbleTable = new List<HelpBubbleEntry>();

        public VegasCOM(IntPtr mainWindow)
        {
            m_mainWindow = mainWindow;
        }

        public void GetHelpBubbleCount(out UInt32 count)
        {
            count = (UInt32)HelpBubbleTable.Count;
        }

        public void GetHelpBubbleInfo(UInt32 index, out MasteringSuite.RECT rect, out bool visible, out UInt32 arrowLength, out UInt32 helpID, out string text, out UInt32 orientation)
        {
            HelpBubbleEntry entry = HelpBubbleTable[(int)index];
            GetHelpBubbleLocation(index, out rect, out visible, out arrowLength);
            helpID = entry.HelpID;
            text = entry.Text;
            orientation = entry.Orientation;
        }

        public void GetHelpBubbleLocation(UInt32 index, out MasteringSuite.RECT rect, out bool visible, out UInt32 arrowLength)
        {
            HelpBubbleEntry entry = HelpBubbleTable[(int)index];
            rect = entry.Rect;
            visible = entry.Visible;
            arrowLength = entry.ArrowLength;
        }

        public void CreatePlexiglass(bool grayscale)
        {
            Console.WriteLine("Host: covers its window with plexiglass (grayscale: {0})", grayscale);
        }

        public void DestroyPlexiglass()
        {
            Console.WriteLine("Host: removes the plexiglass");
        }

        public void ShowHelp(IntPtr owner, UInt32 helpID)
        {
            Console.WriteLine("Host: opens help topic {0}", helpID);
        }

        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        public void SetFocus()
        {
            SetForegroundWindow(m_mainWindow);
        }
    }

    public class Vegas
    {
        public static VegasCOM COM;
        public WindowInteropHelper MainWindow;
        public event EventHandler AppWindowChanged;

        public Vegas(Window mainWindow)
        {
            MainWindow = new WindowInteropHelper(mainWindow);
            COM = new VegasCOM(MainWindow.EnsureHandle());
            mainWindow.LocationChanged += HandleMainWindowChanged;
            mainWindow.SizeChanged += HandleMainWindowChanged;
        }

        void HandleMainWindowChanged(object sender, EventArgs args)
        {
            if (AppWindowChanged != null)
            {
                AppWindowChanged(this, args);
            }
        }
    }

    public enum CommandCategory
    {
        Edit,
    }

    public class CustomCommand
    {
        public string Name;
        public event EventHandler Invoked;

        public CustomCommand(CommandCategory category, string name)
        {
            Name = name;
        }

        public void Invoke()
        {
            if (Invoked != null)
            {
                Invoked(this, EventArgs.Empty);
            }
        }
    }

    public interface ICustomCommandModule
    {
        void InitializeModule(Vegas vegas);
        ICollection GetCustomCommands();
    }
}

namespace Sony.Vegas.DataModel
{
    public static class DomainManager
    {
        public static class VegasDomainManager
        {
            private static Vegas m_vegas;

            public static void SetVegas(Vegas vegas)
            {
                m_vegas = vegas;
            }

            public static Vegas GetVegas()
            {
                return m_vegas;
            }
        }
    }
}
