/*
 * A window laid over the host's main-window client area that shows the host's help bubbles. The
 * open button runs OpenBubbles: it asks the host for a plexiglass cover, then creates a
 * HelpBubbleControl on the canvas for every bubble the host reports. The close button removes the
 * cover and the bubbles. Pixel rectangles from the host are scaled to device-independent units
 * with GetDPIRatios. HandleAppWindowChanged keeps the window and each bubble in step with the host
 * window. The order of helpBubbles decides which of two overlapping bubbles stays visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Interop;

using Sony.Vegas;
using System.Windows.Automation.Peers;

namespace Sony.Vegas.HelpBubbles
{
    using MS = Sony.Vegas.MasteringSuite;
    public partial class HelpBubbles : Window
    {
        const UInt32 IDH_ID_FILE_RENDERAS = 1410;
        Vegas myVegas;
        /// <summary>
        /// Bubbles in load order. ShouldBubbleBeHidden lets only earlier entries hide later ones,
        /// so this order sets collision priority.
        /// </summary>
        List<HelpBubbleControl> helpBubbles = new List<HelpBubbleControl>();
        /// <summary>
        /// Starts in the closed state with only the open button shown. The close button's pulse
        /// animation is attached to its Loaded event.
        /// </summary>
        public HelpBubbles(Vegas vegas)
        {
            myVegas = vegas;
            InitializeComponent();
            this.openButton.Visibility = Visibility.Visible;
            this.closeButton.Visibility = Visibility.Collapsed;
            closeButton.Loaded += ButtonLoaded;
            closeButton.MouseEnter += ButtonMouseEnter;
            closeButton.MouseLeave += ButtonMouseLeave;
            this.ShowInTaskbar = false;


            myVegas.AppWindowChanged += HandleAppWindowChanged;
        }

        /// <summary>
        /// Gets the ratios that convert screen pixels to device independent units.
        /// </summary>
        /// <param name="dpiRatioX">default = 1</param>
        /// <param name="dpiRatioY">default = 1</param>
        public static void GetDPIRatios(out Double dpiRatioX, out Double dpiRatioY)
        {
            // Window handle 0 gives a Graphics for the whole screen. At 144 DPI each ratio is
            // 96/144, about 0.667, so 300 pixels become 200 units.
            using (System.Drawing.Graphics myGraphics = System.Drawing.Graphics.FromHwnd(new IntPtr(0)))
            {
                //Presentation.pixels = inch/96dpi
                dpiRatioX = 96.0 / myGraphics.DpiX;
                dpiRatioY = 96.0 / myGraphics.DpiY;
            }
        }

        /// <summary>
        /// Asks the host for the bubble count, then for each bubble's data by index from 0 to
        /// count-1. A count of 0 loads nothing.
        /// </summary>
        private void LoadBubbles()
        {
            // Load all of the bubbles
            UInt32 count;
            Vegas.COM.GetHelpBubbleCount(out count);
            for (UInt32 i = 0; i < count; i++)
            {
                // Collect all the information for this bubble
                UInt32 helpID, arrowLength;
                UInt32 orientation;
                MS.RECT relativeLocation;
                bool visible;
                string helpText;

                Vegas.COM.GetHelpBubbleInfo(i, out relativeLocation, out visible, out arrowLength, out helpID, out helpText, out orientation);

                // Convert the pixel to real pixel sizes
                Double dpiRatioX = 1.0, dpiRatioY = 1.0;
                GetDPIRatios(out dpiRatioX, out dpiRatioY);

                // HandleAppWindowChanged later uses this index to ask the host for this bubble's
                // new location.
                HelpBubbleControl bubble = new HelpBubbleControl(i);
                bubble.HelpID = helpID;
                bubble.SetText(helpText);
                // SetArrowLength already places the bubble against an empty rectangle. The final
                // position comes from SetOrientation after SetRect.
                bubble.SetArrowLength(arrowLength);
                // The bubble joins the canvas before SetOrientation, so UpdateLayout there can
                // measure it.
                this.myCanvas.Children.Add(bubble);            
                // Right minus Left and Bottom minus Top give the pixel size, and all four values
                // are scaled. For example, left 150 px at ratio 0.667 becomes 100.
                bubble.SetRect(new Rect(relativeLocation.Left * dpiRatioX, relativeLocation.Top * dpiRatioY, (relativeLocation.Right - relativeLocation.Left) * dpiRatioX, (relativeLocation.Bottom - relativeLocation.Top) * dpiRatioY));
                // A value outside the enum leaves every arrow collapsed and the bubble unplaced.
                bubble.SetOrientation((HelpBubbleOrientation)orientation);
                bubble.helpButtonClicked += HelpButtonClicked;
                // Added to the list before the collision test. ShouldBubbleBeHidden stops when it
                // reaches this bubble, so only earlier bubbles are compared.
                helpBubbles.Add(bubble);            
                // Hidden, unlike Collapsed, keeps the bubble in layout, so its ActualWidth and
                // ActualHeight stay usable for later collision checks.
                if (visible && !ShouldBubbleBeHidden(bubble))
                {
                    bubble.Visibility = Visibility.Visible;
                }
                else
                {
                    bubble.Visibility = Visibility.Hidden;
                }
            }
        }

        private void UnloadBubbles()
        {
            // Always takes the first entry until the list is empty, removing each bubble from both
            // the list and the canvas.
            while (helpBubbles.Count() > 0)
            {
                HelpBubbleControl helpBubble = helpBubbles[0];
                helpBubbles.RemoveAt(0);
                this.myCanvas.Children.Remove(helpBubble);
            }
        }

        public void OpenBubbles()
        {
            // SCREEN SHOT!!! (enables grayscale plexiglass covering everything)
            Vegas.COM.CreatePlexiglass(true);
            this.openButton.Visibility = Visibility.Hidden;
            this.closeButton.Visibility = Visibility.Visible;
            LoadBubbles();
        }

        public void CloseBubbles()
        {
            // Take off the SCREEN SHOT!!! 
            Vegas.COM.DestroyPlexiglass();
            this.openButton.Visibility = Visibility.Visible;
            this.closeButton.Visibility = Visibility.Hidden;
            UnloadBubbles();
        }

        private void HelpButtonClicked(object sender, EventArgs args)
        {
            HelpBubbleControl senderBubble = sender as HelpBubbleControl;
            // A HelpID of 0 means there is no topic. The overlay's own window handle is passed to
            // the host's help call.
            if (myVegas != null && senderBubble != null && senderBubble.HelpID != 0)
            {
                WindowInteropHelper helper = new WindowInteropHelper(this);

                Vegas.COM.ShowHelp(helper.Handle, senderBubble.HelpID);
            }
        }

        private void ButtonLoaded(object sender, EventArgs e)
        {
            // Fades the close button's opacity from 1.0 to 0.25 over one second and back again,
            // forever, so one full cycle takes two seconds.
            DoubleAnimation da = new DoubleAnimation();

            da.From = 1.0;
            da.To = .25;

            da.Duration = new Duration(new TimeSpan(0, 0, 1));
            da.AutoReverse = true;
            da.RepeatBehavior = RepeatBehavior.Forever;

            Storyboard.SetTarget(da, closeButton);
            Storyboard.SetTargetProperty(da, new PropertyPath(UIElement.OpacityProperty));

            storyboardPulse.Children.Add(da);
            storyboardPulse.Begin();
        }

        private Storyboard storyboardPulse = new Storyboard();
 
        private void ButtonMouseEnter(object sender, EventArgs e)
        {
            // Stop removes the animation, so the hovered button shows its unanimated opacity.
            // Leaving the button restarts the pulse from 1.0.
            storyboardPulse.Stop();
        }
        private void ButtonMouseLeave(object sender, EventArgs e)
        {
            storyboardPulse.Begin();
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            this.CloseBubbles() ;
            // Both button handlers give focus back to the host afterwards, so the overlay does not
            // keep keyboard focus.
            Vegas.COM.SetFocus() ;
        }

        private void openButton_Click(object sender, RoutedEventArgs e)
        {
            this.OpenBubbles();
            Vegas.COM.SetFocus();
        }

        /// <summary>
        /// Returns true when this bubble's body overlaps the body of any visible bubble earlier in
        /// helpBubbles. Hidden earlier bubbles and all later ones are ignored.
        /// </summary>
        private bool ShouldBubbleBeHidden(HelpBubbleControl bubble)
        {
            bool hideBubble = false;
            foreach (HelpBubbleControl myBubble in helpBubbles)
            {
                if (myBubble == bubble)
                {
                    //Stop hiding bubbles when they start colliding with other bubbles when we hit our current one.
                    break;
                }

                if (myBubble.Visibility == Visibility.Visible)
                {
                    Rect bubbleRect = new Rect();
                    // Positions are the Canvas.Left/Top values set by SetOrientation. Sizes are
                    // the last measured ActualWidth/ActualHeight, which include the arrow strip
                    // until it is trimmed.
                    bubbleRect.Location = new Point(Canvas.GetLeft(bubble), Canvas.GetTop(bubble));
                    bubbleRect.Height = bubble.ActualHeight;
                    bubbleRect.Width = bubble.ActualWidth;
                    RemoveArrowSpaceFromRect(bubble, ref bubbleRect);

                    Rect myBubbleRect = new Rect();
                    myBubbleRect.Location = new Point(Canvas.GetLeft(myBubble), Canvas.GetTop(myBubble));
                    myBubbleRect.Height = myBubble.ActualHeight;
                    myBubbleRect.Width = myBubble.ActualWidth;
                    RemoveArrowSpaceFromRect(myBubble, ref myBubbleRect);

                    // The first overlap found ends the search.
                    if (bubbleRect.IntersectsWith(myBubbleRect))
                    {
                        hideBubble = true;
                        break;
                    }
                }
            }

            return hideBubble;
        }

        /// <summary>
        /// Cuts the arrow strip off a bubble's rectangle so that only the body is tested. For
        /// example, ArrowLength 10 in a below or centre placement moves Y down by 35 and shrinks
        /// Height by 35. Orientations not listed leave the rectangle unchanged.
        /// </summary>
        void RemoveArrowSpaceFromRect(HelpBubbleControl bubble, ref Rect rect)
        {
            switch (bubble.Orientation)
            {
                case HelpBubbleOrientation.HBO_ABOVE_LEFT:
                case HelpBubbleOrientation.HBO_ABOVE_RIGHT:
                    rect.Height -= 25 + bubble.ArrowLength;
                    break;
                case HelpBubbleOrientation.HBO_BELOW_LEFT:
                case HelpBubbleOrientation.HBO_BELOW_RIGHT:
                case HelpBubbleOrientation.HBO_CENTER:
                    rect.Y += 25 + bubble.ArrowLength;
                    rect.Height -= 25 + bubble.ArrowLength;
                    break;
                case HelpBubbleOrientation.HBO_LEFT_LOWER:
                case HelpBubbleOrientation.HBO_LEFT_UPPER:
                    rect.X += 25 + bubble.ArrowLength;
                    rect.Width -= 25 + bubble.ArrowLength;
                    break;                
                case HelpBubbleOrientation.HBO_RIGHT_LOWER:
                case HelpBubbleOrientation.HBO_RIGHT_UPPER:
                    rect.Width -= 25 + bubble.ArrowLength;
                    break;

            }
        }

        void HandleAppWindowChanged(object sender, EventArgs args)
        {
            // Bubble Overlay Window - Set default size and location
            MS.RECT clientRect;
            // If either Win32 query fails, the handler returns and the window and bubbles stay
            // where they were.
            if (!MS.GetClientRect(myVegas.MainWindow.Handle, out clientRect))
            {
                return;
            }
            MS.POINT myPoint;
            // myPoint is the screen position of the client area's origin and becomes the window's
            // top-left corner after scaling.
            if (!MS.ClientToScreen(myVegas.MainWindow.Handle, out myPoint))
            {
                return;
            }

            // Convert the pixel to real sizes
            Double dpiRatioX = 1.0, dpiRatioY = 1.0;
            GetDPIRatios(out dpiRatioX, out dpiRatioY);

            this.Top = myPoint.y * dpiRatioY;
            this.Left = myPoint.x * dpiRatioX;
            this.Width = (clientRect.Right - clientRect.Left) * dpiRatioX;
            this.Height = (clientRect.Bottom - clientRect.Top) * dpiRatioY;

            // Update all of the bubbles
            foreach (HelpBubbleControl bubble in helpBubbles)
            {
                // Each bubble is queried again by its stored index. Its orientation, text and help
                // ID stay as loaded.
                UInt32 index = bubble.Index;
                
                MS.RECT relativeLocation;
                bool visible;
                UInt32 arrowLength = 0;

                Vegas.COM.GetHelpBubbleLocation(index, out relativeLocation, out visible, out arrowLength);
                // SetRect must come before SetArrowLength, because SetArrowLength re-runs
                // SetOrientation, the only step that moves the bubble to the new rectangle.
                bubble.SetRect(new Rect(relativeLocation.Left * dpiRatioX, relativeLocation.Top * dpiRatioY, (relativeLocation.Right - relativeLocation.Left) * dpiRatioX, (relativeLocation.Bottom - relativeLocation.Top) * dpiRatioY));
                bubble.SetArrowLength(arrowLength);
                // Checks run in list order, so earlier bubbles already have this pass's visibility
                // when later ones are tested.
                if (visible && !ShouldBubbleBeHidden(bubble))
                {
                    bubble.Visibility = Visibility.Visible;
                }
                else
                {
                    bubble.Visibility = Visibility.Hidden;
                }
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // Clicks on the overlay give focus back to the host after normal handling.
            Vegas.COM.SetFocus();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // A closed overlay stops following the host window, so the host no longer holds it.
            myVegas.AppWindowChanged -= HandleAppWindowChanged;
        }
    }
}
