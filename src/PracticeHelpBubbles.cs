using System;
using System.Collections;

namespace Sony.Vegas.HelpBubbles
{
    /// <summary>
    /// A custom command that opens an overlay window on its own, apart from the COM entry point.
    /// </summary>
    public class PracticeHelpBubbles : ICustomCommandModule
    {
        Vegas myVegas;

        // This is the entry point for the module:
        public void InitializeModule(Vegas vegas)
        {
            myVegas = vegas;
        }

        /// <summary>
        /// The handler is attached on every call, so calling this more than once opens several
        /// windows per invocation.
        /// </summary>
        public ICollection GetCustomCommands()
        {
            // Subscribe to our custom command:
            myHelpBubblesCommand.Invoked += HandleHelpBubblesCmdInvoked;

            // Return an array containing the command:
            return new CustomCommand[] { myHelpBubblesCommand };
        }

        void HandleHelpBubblesCmdInvoked(object sender, EventArgs args)
        {
            // Create a window for the help bubbles and give it bubbles.
            HelpBubbles bubbles = new HelpBubbles(myVegas);
            // Show the window.
            bubbles.Show();
        }

        // Declare a custom command and assign it a category and caption:
        CustomCommand myHelpBubblesCommand = new CustomCommand(CommandCategory.Edit, "Help Bubbles");
    }
}
