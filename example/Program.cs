// Example host: does the host program's part, on the stand-in from stubs/, so that the overlay
// can be started on Windows.
using System;
using System.Windows;
using System.Windows.Controls;
using Sony.Vegas;
using Sony.Vegas.DataModel;
using Sony.Vegas.HelpBubbles;

namespace ExampleHost
{
    public static class Program
    {
        /// <summary>
        /// Every entry targets a 120 by 30 pixel rectangle whose top-left corner is (left, top), so
        /// Bubble(60, 100, ...) gives Right 180 and Bottom 130; entries always start out visible.
        /// </summary>
        static HelpBubbleEntry Bubble(int left, int top, UInt32 orientation, UInt32 helpID, UInt32 arrowLength, string text)
        {
            HelpBubbleEntry entry = new HelpBubbleEntry();
            entry.Rect = new MasteringSuite.RECT { Left = left, Top = top, Right = left + 120, Bottom = top + 30 };
            entry.Visible = true;
            entry.Orientation = orientation;
            entry.HelpID = helpID;
            entry.ArrowLength = arrowLength;
            entry.Text = text;
            return entry;
        }

        /// <summary>
        /// WPF windows must be created on a single-threaded apartment thread, so Main needs this
        /// attribute.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application application = new Application();
            // The process ends when the main window closes, even if other windows are still open.
            application.ShutdownMode = ShutdownMode.OnMainWindowClose;
            StackPanel commands = new StackPanel();
            Window mainWindow = new Window { Title = "Example host", Width = 900, Height = 600, Content = commands };
            mainWindow.Show();

            // The Vegas constructor assigns the static Vegas.COM, so the bubble table can be
            // filled only after this line; before it, COM is null.
            Vegas vegas = new Vegas(mainWindow);
            // The three entries use different orientations, help IDs and arrow lengths, so each
            // combination can be seen on screen.
            Vegas.COM.HelpBubbleTable.Add(Bubble(60, 100, (UInt32)HelpBubbleOrientation.HBO_BELOW_LEFT, 1410, 0, "Render the project to a file."));
            Vegas.COM.HelpBubbleTable.Add(Bubble(600, 100, (UInt32)HelpBubbleOrientation.HBO_BELOW_RIGHT, 0, 0, "This bubble has no help topic."));
            Vegas.COM.HelpBubbleTable.Add(Bubble(350, 300, (UInt32)HelpBubbleOrientation.HBO_CENTER, 1410, 10, "Its arrow is 10 units longer."));

            // Registers the instance in the static domain manager, where GetVegas returns it,
            // before the bubble objects are created.
            DomainManager.VegasDomainManager.SetVegas(vegas);
            RunHelpBubbles runHelpBubbles = new RunHelpBubbles();
            runHelpBubbles.InitHelpBubbles();
            // The bubbles are deleted when the main window begins to close.
            mainWindow.Closing += delegate { runHelpBubbles.DeleteHelpBubbles(); };

            PracticeHelpBubbles module = new PracticeHelpBubbles();
            module.InitializeModule(vegas);
            // Each command from the module becomes a button whose click calls Invoke. Since C# 5,
            // a foreach loop makes a new variable on each pass, so every delegate captures its own
            // command.
            foreach (CustomCommand command in module.GetCustomCommands())
            {
                Button button = new Button { Content = command.Name, HorizontalAlignment = HorizontalAlignment.Left };
                button.Click += delegate { command.Invoke(); };
                commands.Children.Add(button);
            }

            // Blocks and runs the message loop until the main window closes.
            application.Run(mainWindow);
        }
    }
}
