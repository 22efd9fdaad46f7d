/*
 * Shows one help bubble on the parent Canvas: a text panel with an optional help button and one of
 * eight arrow paths, placed next to a target rectangle. The owner stores the target with SetRect.
 * Each SetOrientation call first collapses every arrow, then builds a new three-point path for the
 * chosen arrow and sets Canvas.Left/Top from m_rect and the measured height. SetArrowLength also
 * runs SetOrientation. SetRect only stores the rectangle, so a new target moves the bubble only at
 * the next SetOrientation or SetArrowLength call. Clicking the help button raises
 * helpButtonClicked with this control as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Sony.Vegas.HelpBubbles
{
    /// <summary>
    /// Interaction logic for HelpBubbleControl.xaml
    /// </summary>
    public partial class HelpBubbleControl : UserControl
    {
        /// <summary>
        /// Horizontal shifts from the target's left edge. The left value, minus one, is also the x
        /// coordinate of the arrow's vertical edge in the above and below cases, so the arrow sits
        /// at x 19.
        /// </summary>
        private const int BUBBLE_HORIZONTAL_LEFT_ARROW_OFFSET = 20;
        private const int BUBBLE_HORIZONTAL_RIGHT_ARROW_OFFSET = -120;
        /// <summary>
        /// Used only as an x coordinate: the arrow's other edge sits 40 units from the bubble's
        /// left. HBO_CENTER subtracts it so that edge lands on the target's horizontal centre.
        /// </summary>
        private const int BUBBLE_VERTICAL_CENTERING_OFFSET = 40;

        /// <summary>
        /// The bubble's position in the host's list, kept so later location queries ask the host
        /// about the same bubble.
        /// </summary>
        private UInt32 m_index;
        private UInt32 m_helpID;
        /// <summary>
        /// Extra arrow length from the host. SetOrientation always adds a fixed 25 to it.
        /// </summary>
        private UInt32 m_arrowLength;
        /// <summary>
        /// Target rectangle in device-independent units, relative to the parent canvas. It starts
        /// empty, so any placement before SetRect is measured from the canvas origin.
        /// </summary>
        private Rect m_rect = new Rect(0, 0, 0, 0);
        private HelpBubbleOrientation m_orientation;
        public UInt32 Index
        {
            get
            {
                return m_index;
            }
        }

        public HelpBubbleControl(UInt32 index)
        {
            m_index = index;
            InitializeComponent();
        }

        /// <summary>
        /// Raised with null EventArgs, so handlers must not read the arguments.
        /// </summary>
        public event EventHandler helpButtonClicked;

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            if (helpButtonClicked != null)
            {
                helpButtonClicked(this, null);
            }
        }

        public void SetRect(Rect rect)
        {
            m_rect = rect;
        }

        public UInt32 HelpID
        {
            set
            {
                this.m_helpID = value;
                // Zero means there is no help topic, so the button is collapsed. A later nonzero
                // value does not show the button again, because only this branch touches it.
                if (this.m_helpID == 0)
                {
                    this.HelpButton.Visibility = Visibility.Collapsed;
                }
            }
            get
            {
                return this.m_helpID;
            }
        }


        public UInt32 ArrowLength
        {
            get
            {
                return this.m_arrowLength;
            }
        }

        public void SetArrowLength(UInt32 arrowLength)
        {
            m_arrowLength = arrowLength;
            // Re-runs placement with the current orientation so the arrow and position use the new
            // length. Before any SetOrientation call, m_orientation holds the enum default 0,
            // HBO_BELOW_RIGHT.
            SetOrientation(m_orientation);
        }

        public void SetText(string text)
        {
            this.m_text.Text = text;
        }

        /// <summary>
        /// SetOrientation calls this first, so at most one of the eight arrows is visible
        /// afterwards.
        /// </summary>
        void CollapseAllArrows()
        {
            m_bottomLeft.Visibility = Visibility.Collapsed;
            m_bottomRight.Visibility = Visibility.Collapsed;

            m_TopLeft.Visibility = Visibility.Collapsed;
            m_TopRight.Visibility = Visibility.Collapsed;

            m_LeftUpper.Visibility = Visibility.Collapsed;
            m_LeftLower.Visibility = Visibility.Collapsed;

            m_RightLower.Visibility = Visibility.Collapsed;
            m_RightUpper.Visibility = Visibility.Collapsed;
        }

        public HelpBubbleOrientation Orientation
        {
           get
           {
                return m_orientation;
            }
        }

        /// <summary>
        /// Each case shows one arrow, gives it a path from a start point and two line segments, and
        /// then positions the control on the Canvas. A value with no matching case is still stored,
        /// but it leaves every arrow collapsed and the position unchanged.
        /// </summary>
        public void SetOrientation(HelpBubbleOrientation orientation)
        {
            CollapseAllArrows() ;
            m_orientation = orientation;

            // Total arrow depth, for example 25 + 10 = 35. RemoveArrowSpaceFromRect in the window
            // trims the same 25 + ArrowLength, so the two must change together.
            UInt32 arrowLength = 25 + m_arrowLength;

            // The geometry objects are new on every call, so the chosen arrow's old geometry is
            // replaced rather than edited.
            PathGeometry myPathGeometry = new PathGeometry();
            PathFigure myPathFigure = new PathFigure();
            LineSegment myLineSegment = new LineSegment();
            LineSegment myLineSegment2 = new LineSegment();
            PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();
            PathFigureCollection myPathFigureCollection = new PathFigureCollection();

            switch (orientation)
            {
                case HelpBubbleOrientation.HBO_ABOVE_LEFT:
                {
                    m_bottomLeft.Visibility = Visibility.Visible;
                    // With depth 35 the points are (19,0), (19,35) and (40,0): a triangle below
                    // the bubble body with its vertical edge at x 19.
                    myPathFigure.StartPoint = new Point(BUBBLE_HORIZONTAL_LEFT_ARROW_OFFSET - 1, 0);
                    myLineSegment.Point = new Point(BUBBLE_HORIZONTAL_LEFT_ARROW_OFFSET - 1, arrowLength);
                    myLineSegment2.Point = new Point(BUBBLE_VERTICAL_CENTERING_OFFSET, 0);
                    myPathSegmentCollection.Add(myLineSegment);
                    myPathSegmentCollection.Add(myLineSegment2);
                    myPathFigure.Segments = myPathSegmentCollection;
                    myPathFigureCollection.Add(myPathFigure);
                    myPathGeometry.Figures = myPathFigureCollection;
                    this.m_bottomLeft.Data = myPathGeometry;
                    
                    // UpdateLayout forces a measure so that ActualHeight includes the newly
                    // visible arrow before it is used below.
                    UpdateLayout();

                    Canvas.SetLeft(this, m_rect.Left + BUBBLE_HORIZONTAL_LEFT_ARROW_OFFSET);
                    // Puts the bubble's bottom on the target's top edge. For example, target Top
                    // 200 and height 90 give Top 110.
                    Canvas.SetTop(this, m_rect.Top - this.ActualHeight);
                }
                break;
                case HelpBubbleOrientation.HBO_ABOVE_RIGHT:
                {
                    m_bottomRight.Visibility = Visibility.Visible;
                    // Mirror of HBO_ABOVE_LEFT: the vertical edge is at x 40 and the slanted edge
                    // runs back to x 19.
                    myPathFigure.StartPoint = new Point(BUBBLE_VERTICAL_CENTERING_OFFSET, 0);
                    myLineSegment.Point = new Point(BUBBLE_VERTICAL_CENTERING_OFFSET, arrowLength);
                    myLineSegment2.Point = new Point(BUBBLE_HORIZONTAL_LEFT_ARROW_OFFSET - 1, 0);
                    myPathSegmentCollection.Add(myLineSegment);
                    myPathSegmentCollection.Add(myLineSegment2);
                    myPathFigure.Segments = myPathSegmentCollection;
                    myPathFigureCollection.Add(myPathFigure);
                    myPathGeometry.Figures = myPathFigureCollection;
                    this.m_bottomRight.Data = myPathGeometry;

                    UpdateLayout();

                    // Moves the bubble 120 units left of the target's left edge. For example,
                    // target Left 300 gives bubble Left 180.
                    Canvas.SetLeft(this, m_rect.Left + BUBBLE_HORIZONTAL_RIGHT_ARROW_OFFSET);
                    Canvas.SetTop(this, m_rect.Top - this.ActualHeight);
                }
                break;
                case HelpBubbleOrientation.HBO_BELOW_LEFT:
                {
                    m_TopLeft.Visibility = Visibility.Visible;
                    // An upward-pointing arrow. With depth 35 the points are (19,35), (19,0) and
                    // (40,35).
                    myPathFigure.StartPoint = new Point(BUBBLE_HORIZONTAL_LEFT_ARROW_OFFSET - 1, arrowLength);
                    myLineSegment.Point = new Point(BUBBLE_HORIZONTAL_LEFT_ARROW_OFFSET - 1, 0);
                    myLineSegment2.Point = new Point(BUBBLE_VERTICAL_CENTERING_OFFSET, arrowLength);
                    myPathSegmentCollection.Add(myLineSegment);
                    myPathSegmentCollection.Add(myLineSegment2);
                    myPathFigure.Segments = myPathSegmentCollection;
                    myPathFigureCollection.Add(myPathFigure);
                    myPathGeometry.Figures = myPathFigureCollection;
                    this.m_TopLeft.Data = myPathGeometry;
                    this.UpdateLayout();

                    Canvas.SetLeft(this, m_rect.Left + BUBBLE_HORIZONTAL_LEFT_ARROW_OFFSET);
                    // Below placements need no measured height: the top of the bubble, arrow strip
                    // included, sits on the target's bottom edge.
                    Canvas.SetTop(this, m_rect.Bottom);
                }
                break;
                case HelpBubbleOrientation.HBO_BELOW_RIGHT:
                {
                    m_TopRight.Visibility = Visibility.Visible;
                    myPathFigure.StartPoint = new Point(BUBBLE_VERTICAL_CENTERING_OFFSET, arrowLength);
                    myLineSegment.Point = new Point(BUBBLE_VERTICAL_CENTERING_OFFSET, 0);
                    myLineSegment2.Point = new Point(BUBBLE_HORIZONTAL_LEFT_ARROW_OFFSET - 1, arrowLength);
                    myPathSegmentCollection.Add(myLineSegment);
                    myPathSegmentCollection.Add(myLineSegment2);
                    myPathFigure.Segments = myPathSegmentCollection;
                    myPathFigureCollection.Add(myPathFigure);
                    myPathGeometry.Figures = myPathFigureCollection;
                    this.m_TopRight.Data = myPathGeometry;

                    this.UpdateLayout();

                    Canvas.SetLeft(this, m_rect.Left + BUBBLE_HORIZONTAL_RIGHT_ARROW_OFFSET);
                    Canvas.SetTop(this, m_rect.Bottom);

                }
                break;
                // The left-arrow cases call UpdateLayout both before and after building the path,
                // so the control is measured again once the geometry is set.
                case HelpBubbleOrientation.HBO_LEFT_LOWER:
                {
                    m_LeftLower.Visibility = Visibility.Visible;
                    
                    UpdateLayout();

                    // A horizontal arrow 30 units tall. With depth 35 the points are (0,30),
                    // (35,30) and (35,0).
                    myPathFigure.StartPoint = new Point(0, 30);
                    myLineSegment.Point = new Point(arrowLength, 30);
                    myLineSegment2.Point = new Point(arrowLength, 0);
                    myPathSegmentCollection.Add(myLineSegment);
                    myPathSegmentCollection.Add(myLineSegment2);
                    myPathFigure.Segments = myPathSegmentCollection;
                    myPathFigureCollection.Add(myPathFigure);
                    myPathGeometry.Figures = myPathFigureCollection;
                    this.m_LeftLower.Data = myPathGeometry;

                    this.UpdateLayout();

                    // Left-arrow placements put the bubble's left edge on the target's right edge,
                    // with the tops aligned.
                    Canvas.SetLeft(this, m_rect.Right);
                    Canvas.SetTop(this, m_rect.Top);
                }
                break;
                case HelpBubbleOrientation.HBO_LEFT_UPPER:
                {
                    m_LeftUpper.Visibility = Visibility.Visible;

                    UpdateLayout();
                    
                    myPathFigure.StartPoint = new Point(0, 0);
                    myLineSegment.Point = new Point(arrowLength, 0);
                    myLineSegment2.Point = new Point(arrowLength, 30);
                    myPathSegmentCollection.Add(myLineSegment);
                    myPathSegmentCollection.Add(myLineSegment2);
                    myPathFigure.Segments = myPathSegmentCollection;
                    myPathFigureCollection.Add(myPathFigure);
                    myPathGeometry.Figures = myPathFigureCollection;
                    this.m_LeftUpper.Data = myPathGeometry;
                    
                    UpdateLayout();

                    Canvas.SetLeft(this, m_rect.Right);
                    Canvas.SetTop(this, m_rect.Top);
                }
                break;
                case HelpBubbleOrientation.HBO_RIGHT_LOWER:
                {
                    m_RightLower.Visibility = Visibility.Visible;
                    // With depth 35 the points are (0,0), (0,30) and (35,30). No UpdateLayout runs
                    // in the right-arrow cases, because their position does not depend on the
                    // measured size.
                    myPathFigure.StartPoint = new Point(0, 0);
                    myLineSegment.Point = new Point(0, 30);
                    myLineSegment2.Point = new Point(arrowLength, 30);
                    myPathSegmentCollection.Add(myLineSegment);
                    myPathSegmentCollection.Add(myLineSegment2);
                    myPathFigure.Segments = myPathSegmentCollection;
                    myPathFigureCollection.Add(myPathFigure);
                    myPathGeometry.Figures = myPathFigureCollection;
                    this.m_RightLower.Data = myPathGeometry;
                    
                    // The bubble's left and top edges match the target's left and top edges.
                    Canvas.SetLeft(this, m_rect.Left );
                    Canvas.SetTop(this, m_rect.Top);
                }
                break;
                case HelpBubbleOrientation.HBO_RIGHT_UPPER:
                {
                    m_RightUpper.Visibility = Visibility.Visible;
                    // With depth 35 the points are (0,30), (0,0) and (35,0).
                    myPathFigure.StartPoint = new Point(0, 30);
                    myLineSegment.Point = new Point(0, 0 );
                    myLineSegment2.Point = new Point(arrowLength, 0);
                    myPathSegmentCollection.Add(myLineSegment);
                    myPathSegmentCollection.Add(myLineSegment2);
                    myPathFigure.Segments = myPathSegmentCollection;
                    myPathFigureCollection.Add(myPathFigure);
                    myPathGeometry.Figures = myPathFigureCollection;
                    this.m_RightUpper.Data = myPathGeometry;

                    Canvas.SetLeft(this, m_rect.Left);
                    Canvas.SetTop(this, m_rect.Top);
                }
                break;
                case HelpBubbleOrientation.HBO_CENTER:
                {
                    // The centred placement reuses the bottom-left arrow path. With depth 35 its
                    // points are (40,0), (40,35) and (35,0).
                    m_bottomLeft.Visibility = Visibility.Visible;
                    myPathFigure.StartPoint = new Point(BUBBLE_VERTICAL_CENTERING_OFFSET, 0);
                    myLineSegment.Point = new Point(BUBBLE_VERTICAL_CENTERING_OFFSET, arrowLength);
                    myLineSegment2.Point = new Point(arrowLength, 0);
                    myPathSegmentCollection.Add(myLineSegment);
                    myPathSegmentCollection.Add(myLineSegment2);
                    myPathFigure.Segments = myPathSegmentCollection;
                    myPathFigureCollection.Add(myPathFigure);
                    myPathGeometry.Figures = myPathFigureCollection;
                    this.m_bottomLeft.Data = myPathGeometry;

                    this.UpdateLayout();

                    // The arrow tip, 40 units from the bubble's left, points at the target's centre.
                    Canvas.SetLeft(this, m_rect.Left + (m_rect.Width / 2 - BUBBLE_VERTICAL_CENTERING_OFFSET));
                    // Top is the target's own top, so the bubble is drawn over the target from its
                    // top edge downward.
                    Canvas.SetTop(this, m_rect.Top);
                }
                break;
            }
        }
    }
}
