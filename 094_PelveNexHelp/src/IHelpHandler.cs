/*
 * Contract for showing help: a settable parent control, plus calls that open the contents or
 * index, or a topic by name or numeric id.
 */
using System.Windows.Forms;

namespace PelveNex.Help
{
    public interface IHelpHandler
    {
        Control ParentControl
        {
            get;
            set;
        }

        void ShowHelp(HelpTarget target = HelpTarget.TableOfContents);

        void ShowHelpTopic(string topicName);

        void ShowHelpTopic(int topicId);
    }
}
