/*
 * Opens a help file through the Windows Forms Help class. The path is checked once when the
 * handler is built. After that, every show call passes the path along with the current parent
 * control, which callers may swap later through ParentControl.
 */
using System;
using System.Windows.Forms;

namespace PelveNex.Help
{
    public class HelpHandler : IHelpHandler
    {
        private readonly string helpFilepath;
        /// <summary>
        /// Not readonly, so the ParentControl setter can replace it; null is accepted.
        /// </summary>
        private Control parentControl;

        public HelpHandler(string helpFile, Control parentControl = null)
        {
            if (string.IsNullOrEmpty(helpFile))
            {
                throw new ArgumentException("Invalid path to help file ");
            }

            // Existence is checked only here, not again before each show call.
            if (!System.IO.File.Exists(helpFile))
            {
                throw new ArgumentException(string.Format("File '{0}' does not exist", helpFile));
            }

            this.helpFilepath = helpFile;
            this.parentControl = parentControl;
        }

        public Control ParentControl
        {
            get { return parentControl; }
            set { parentControl = value; }
        }

        public void ShowHelp(HelpTarget target = HelpTarget.TableOfContents)
        {
            // Any other enum value matches no case and shows nothing.
            switch (target)
            {
                case HelpTarget.Index:
                System.Windows.Forms.Help.ShowHelpIndex(parentControl, helpFilepath);
                break;

                case HelpTarget.TableOfContents:
                System.Windows.Forms.Help.ShowHelp(parentControl, helpFilepath, HelpNavigator.TableOfContents);
                break;
            }
        }

        public void ShowHelpTopic(string topicName)
        {
            System.Windows.Forms.Help.ShowHelp(parentControl, helpFilepath, HelpNavigator.Topic, topicName);
        }

        public void ShowHelpTopic(int topicId)
        {
            // The id is sent as its decimal text, so 42 becomes "42".
            System.Windows.Forms.Help.ShowHelp(parentControl, helpFilepath, HelpNavigator.TopicId, topicId.ToString());
        }
    }
}
