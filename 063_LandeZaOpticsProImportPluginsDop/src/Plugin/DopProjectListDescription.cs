using System.Windows.Media;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.Properties;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.Plugin
{
    /// <summary>
    /// Description of a project list (written: the first commit names it but doesn't hold it):
    /// the messages the film strip shows for an empty, filtered or loading project. No icon: no
    /// project image is in the tree and nothing names one.
    /// </summary>
    public class DopProjectListDescription : IDopListDescription
    {
        public string EmptyMessage
        {
            get { return Resources.EmptyProjectMessage; }
        }

        public string FilteredMessage
        {
            get { return Resources.FilteredOutProjectMessage; }
        }

        public string LoadingMessage
        {
            get { return Resources.ContentLoading; }
        }

        public ImageSource Icon
        {
            get { return null; }
        }
    }
}
