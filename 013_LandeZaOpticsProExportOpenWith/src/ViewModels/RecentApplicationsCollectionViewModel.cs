namespace LandeZa.OpticsPro.Export.OpenWith.ViewModels
{
    using LandeZa.OpticsPro.DopCommon;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    using LandeZa.OpticsPro.Export;
    using LandeZa.OpticsPro.Export.OpenWith.Applications;
    using LandeZa.OpticsPro.Export.OpenWith.Service;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.OutputSettings;

    using LandeZa.OpticsPro.Export.OpenWith.Properties;
    using Settings = LandeZa.OpticsPro.Export.OpenWith.Properties.Settings;

    /// <summary>
    /// An observable list of ApplicationViewModel that mirrors a RecentApplicationsCollection. The
    /// list is loaded from user settings and saved back to them. Every change to the inner
    /// collection rebuilds the whole list, so view model instances are replaced rather than
    /// updated.
    /// </summary>
    public class RecentApplicationsCollectionViewModel : ObservableCollection<ApplicationViewModel>, IDisposable
    {
        private readonly RecentApplicationsCollection recentApplicationsList;

        public RecentApplicationsCollectionViewModel()
        {
            this.recentApplicationsList = new RecentApplicationsCollection();
            // The handler is subscribed before Deserialize so that the loaded entries produce view
            // models at once.
            this.recentApplicationsList.CollectionChanged += this.UpdateRecentApplications;
            this.recentApplicationsList.Deserialize(Settings.Default.RecentApplications);
        }

        /// <summary>
        /// The rebuild happens through the CollectionChanged handler.
        /// </summary>
        public void Add(string filePath)
        {
            this.recentApplicationsList.Add(new Application(filePath));
        }

        public void SaveSettings()
        {
            Settings.Default.RecentApplications = this.recentApplicationsList.Serialize();
            Settings.Default.Save();
        }

        public void Dispose()
        {
            this.recentApplicationsList.CollectionChanged -= this.UpdateRecentApplications;
        }

        /// <summary>
        /// A temporary Application built from the path serves only as an equality probe.
        /// </summary>
        public ApplicationViewModel Find(string filePath)
        {
            var application = new Application(filePath);
            return Find(application);
        }

        /// <summary>
        /// First the inner entry equal to the argument is found, then the view model wrapping that
        /// same instance, compared by reference. Returns null when nothing matches.
        /// </summary>
        public ApplicationViewModel Find(IApplication application)
        {
            var foundApplication = this.recentApplicationsList.FirstOrDefault(x => x.Equals(application));

            if (foundApplication != null)
            {
                return this.First(x => x.Application == foundApplication);
            }

            return null;
        }
        
        /// <summary>
        /// Clears the list and recreates every view model. References held from before the rebuild
        /// no longer belong to it, and each icon is fetched again.
        /// </summary>
        private void UpdateRecentApplications()
        {
            this.Clear();

            foreach (var application in this.recentApplicationsList)
            {
                this.Add(new ApplicationViewModel(application));
            }
        }
    }
}
