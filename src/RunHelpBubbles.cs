/*
 * Exposes the help-bubble overlay to the host through a COM interface with a fixed GUID.
 * InitHelpBubbles builds the HelpBubbles window, makes the host's main window its owner, sizes it
 * over the client area and shows it. OpenHelpBubbles, CloseHelpBubbles and DeleteHelpBubbles all
 * act on that same window, so InitHelpBubbles must be called first.
 */
using System;
using Sony.Vegas;
using DomainManager = Sony.Vegas.DataModel.DomainManager;
using System.Runtime.InteropServices;
using Sony.Vegas.DataModel;

namespace Sony.Vegas.HelpBubbles
{
    using MS = Sony.Vegas.MasteringSuite;
    [ComImport]
    [Guid("8A2CA9B3-6634-4EB9-A9E4-DB75811B63D1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRunHelpBubbles
    {
        void InitHelpBubbles();
        void OpenHelpBubbles();
        void CloseHelpBubbles();
        void DeleteHelpBubbles();
    }

    public class RunHelpBubbles : IRunHelpBubbles
    {
        Vegas myVegas;
        HelpBubbles myBubbles;

        public RunHelpBubbles()
	    {
            // The constructor takes no arguments, so the host object comes from the domain
            // manager.
            myVegas = DomainManager.VegasDomainManager.GetVegas();
	    }

        public void InitHelpBubbles()
        {
            Run(myVegas);
        }
        
        public void OpenHelpBubbles()
        {
            myBubbles.OpenBubbles();
        }
        
        public void CloseHelpBubbles()
        {
            myBubbles.CloseBubbles();
        }

        public void DeleteHelpBubbles()
        {
            // Close raises OnClosed, which unsubscribes the window from the host's
            // AppWindowChanged event.
            myBubbles.Close();
        }

        public void Run(Sony.Vegas.Vegas vegas)
        {
            // Create a window for the help bubbles and give it bubbles.
            myBubbles = new HelpBubbles(vegas);
            // Set the bubbles' parent window to Vegas's main window.
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(myBubbles);
            // An owned window stays in front of its owner and is hidden when the owner is
            // minimized.
            helper.Owner = vegas.MainWindow.Handle;

            // Bubble Overlay Window - Set default size and location
            MS.RECT clientRect;
            // If either query fails, Run returns before Show, so the window exists but is not
            // shown.
            if (!MS.GetClientRect(vegas.MainWindow.Handle, out clientRect))
            {
                return;
            }

            MS.POINT myPoint;
            if (!MS.ClientToScreen(vegas.MainWindow.Handle, out myPoint))
            {
                return;
            }

            // Convert the pixel to real sizes
            Double dpiRatioX = 1.0;
            Double dpiRatioY = 1.0;
            HelpBubbles.GetDPIRatios(out dpiRatioX, out dpiRatioY);

            myBubbles.Top = myPoint.y * dpiRatioY;
            myBubbles.Left = myPoint.x * dpiRatioX;
            myBubbles.Width = (clientRect.Right - clientRect.Left) * dpiRatioX;
            myBubbles.Height = (clientRect.Bottom - clientRect.Top) * dpiRatioY;

            // Show the window.
            myBubbles.Show();
        }
    }
}
