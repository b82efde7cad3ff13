/*
 * Wraps one external selection model for display in the selections list. It formats the creation
 * date once and resolves the sending application's icon once, and it keeps a selection flag that
 * drives both IsSelected and Icon notifications. Item count changes in the model reach the UI as
 * NumberOfImages notifications through a CollectionChanged subscription taken in the constructor,
 * which Cleanup removes. Deletion is delegated to the shared handler, while removing the wrapper
 * from a list is left to the caller.
 */
namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.ViewModel
{
    using System;
    using System.Collections.Specialized;
    using System.Windows.Media;

    using LandeZa.OpticsPro.DopCommon;
    using LandeZa.OpticsPro.DopCommon.Extensions;
    using LandeZa.OpticsPro.DataModels.Interfaces;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Interfaces;
    using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Plugin;

    using PostSharp.Patterns.Contracts;

    internal class ExternalSelectionViewModel : PelveNex.ViewModel.ViewModelBase, IExternalSelectionViewModel
    {
        private readonly IExternalSelection dopList;
        private readonly IExternalSelectionHandler externalSelectionHandler;

        /// <summary>
        /// These display strings are computed once in the constructor from the local creation time
        /// and are never refreshed, so a relative date keeps its wording until the view model is
        /// rebuilt.
        /// </summary>
        private readonly string fullDate;
        private readonly string date;
        private readonly string time;
        private readonly ImageSource icon;
        private bool isSelected;

        /// <summary>
        /// The fallback bitmaps are built on first use and shared by every instance: the gray one
        /// for unselected items, the other for the selected one.
        /// </summary>
        private static readonly Lazy<ImageSource> FallbackIcon = new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(ExternalSelectionsPlugin.BuildResourceUri("ExternalSelection-Gray.png")));
        private static readonly Lazy<ImageSource> FallbackSelectedIcon = new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(ExternalSelectionsPlugin.BuildResourceUri("ExternalSelection.png")));

        public ExternalSelectionViewModel([NotNull] IExternalSelection externalSelectionList, [NotNull] IExternalSelectionHandler externalSelectionHandler)
        {
            this.dopList = externalSelectionList;
            this.externalSelectionHandler = externalSelectionHandler;

            var localDate = this.dopList.CreationDate.ToLocalTime();
            this.fullDate = localDate.ToFullDateString();
            this.date = localDate.ToRelativeString();
            this.time = localDate.ToTimeString();
            this.icon = this.RetrieveApplicationIcon();

            // The subscription lasts for this object's lifetime; until Cleanup detaches it, the
            // model keeps this view model reachable.
            this.dopList.CollectionChanged += this.OnDopListCollectionChanged;
        }

        public long Id
        {
            get { return this.dopList.Id; }
        }

        public IExternalSelection DopList
        {
            get
            {
                return this.dopList;
            }
        }

        /// <summary>
        /// Number of images inside the group
        /// </summary>
        public int NumberOfImages
        {
            get
            {
                return this.dopList.ItemsCount;
            }
        }

        public bool IsSelected
        {
            get { return this.isSelected; }

            set
            {
                // Notifications fire only on an actual change; Icon is included because its
                // fallback image depends on this flag.
                if (value != this.isSelected)
                {
                    this.isSelected = value;

                    this.RaisePropertyChanged(() => this.IsSelected);
                    this.RaisePropertyChanged(() => this.Icon);
                }
            }
        }

        /// <summary>
        /// Creation date displayed by the UI
        /// </summary>
        public string Date
        {
            get { return this.date; }
        }

        /// <summary>
        /// Creation date displayed in the tooltip
        /// </summary>
        public string FullDate
        {
            get { return this.fullDate; }
        }

        /// <summary>
        /// Creation time displayed in the tooltip
        /// </summary>
        public string Time
        {
            get { return this.time; }
        }

        /// <summary>
        /// Plugin icon. The selected icon will be different.
        /// </summary>
        public ImageSource Icon
        {
            get
            {
                // A resolved application icon wins regardless of selection, so only items whose
                // application could not be resolved switch images when selected.
                if (this.icon != null)
                {
                    return this.icon;
                }

                return this.IsSelected ? FallbackSelectedIcon.Value : FallbackIcon.Value;
            }
        }

        public string SourceApplicationName
        {
            get
            {
                // Returns null when no application path is stored, even if a name exists, so such
                // items compare equal when the list sorts by application name.
                return string.IsNullOrEmpty(this.dopList.ApplicationPath) ? null : this.dopList.ApplicationName;
            }
        }

        public DateTime CreationDate
        {
            get
            {
                return this.dopList.CreationDate;
            }
        }

        public override void Cleanup() 
        {
            this.dopList.CollectionChanged -= this.OnDopListCollectionChanged;
        }

        /// <summary>
        /// Removes only the underlying selection through the handler; the list view model removes
        /// this wrapper from its collection and calls Cleanup around this call.
        /// </summary>
        public void Delete()
        {
            this.externalSelectionHandler.Delete(this.dopList);
        }

        /// <summary>
        /// Find the Application that send the selection.
        /// Only work with third party applications.
        /// </summary>
        /// <returns>The icon of the application.</returns>
        private ImageSource RetrieveApplicationIcon()
        {
            // No lookup happens without a path; with a path, the icon is used only when the
            // application reports itself available, and otherwise null selects the fallback.
            if (!string.IsNullOrEmpty(this.dopList.ApplicationPath))
            {
                var externalApp = new LandeZa.OpticsPro.DopCommon.Application(this.dopList.ApplicationPath);

                if (externalApp.IsAvailable())
                {
                    return externalApp.Icon;
                }
            }

            return null;
        }

        private void OnDopListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any kind of change re-reads ItemsCount through NumberOfImages; the event arguments
            // are not inspected.
            this.RaisePropertyChanged(() => this.NumberOfImages);
        }
    }
}
