/*
 * Wraps one IDopList as a row of the projects list and mirrors its name, creation date and item
 * count into bindable properties. The constructor subscribes to the list's Name changes and to
 * CollectionChanged, and Cleanup removes exactly those subscriptions, so every instance should be
 * cleaned up when it is dropped. Renaming goes through DopProjectListHandler, and the resulting
 * list is reported through ProjectListChanged. Dropped data is added either as a ready
 * List<IDopItem> or through the list's own CanDrop/Drop, and the number of items added is shown as
 * a status message.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Windows;
using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.Properties;
using Solvanex.Mvvm.Commands;
using Solvanex.UI.DialogBox;
using PelveNex.DataBinding.Extensions;
using PelveNex.ViewModel;
using Solvanex.Mvvm.DialogBox;
using PelveNex.UI;


#endregion

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.ViewModel {
    internal class DopProjectViewModel : ViewModelBase {
        private DateTime creationDate;
        private IDopList dopList;
        private bool isInEditMode;
        private bool isSelected;
        private string name;
        private int numberOfImages;
        internal event Action<IDopList> ProjectListChanged;

        public DateTime CreationDate {
            get {
                return this.creationDate;
            }

            private set {
                if (this.creationDate != value) {
                    this.creationDate = value;
                    RaisePropertyChanged(() => CreationDate);
                }
            }
        }

        /// <summary>
        /// Setting the list also copies its Name and CreationDate, which raise their own
        /// notifications; the value must not be null, which the constructor checks.
        /// </summary>
        public IDopList DopList {
            get {
                return this.dopList;
            }

            private set {
                this.dopList = value;
                this.Name = this.dopList.Name;
                this.CreationDate = this.dopList.CreationDate;
            }
        }

        public bool IsInEditMode {
            get {
                return this.isInEditMode;
            }

            set {
                if (value != this.isInEditMode) {
                    this.isInEditMode = value;
                    RaisePropertyChanged(() => IsInEditMode);
                }
            }
        }

        public int NumberOfImages {
            get {
                return this.numberOfImages;
            }

            private set {
                if (value != this.numberOfImages) {
                    this.numberOfImages = value;
                    RaisePropertyChanged(() => NumberOfImages);
                }
            }
        }

        public bool IsSelected {
            get {
                return this.isSelected;
            }
            set {
                if (value != this.isSelected) {
                    this.isSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }

        /// <summary>
        /// Names longer than 40 characters are cut to their first 36 characters plus "...", so a
        /// 50-character name shows as 39 characters.
        /// </summary>
        public string DisplayName {
            get {
                if (this.name.Length > 40) {
                    return this.name.Substring(0, 36) + "...";
                }
                else {
                    return this.name;
                }
            }
        }

        public string Name {
            get { return this.name; }
            set {
                if (this.name != value) {
                    this.name = value;
                    // Any new name ends edit mode, whether it was typed in the row or mirrored
                    // from a rename of the list itself.
                    IsInEditMode = false;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        public string NumImagesString {
            // Reads ItemsCount straight from the list rather than using the NumberOfImages field.
            get { return string.Format(Resources.Images, this.DopList.ItemsCount); }
        }

        public string LastAdditionDisplayStatus { get; private set; }
        /// <summary>
        /// A new command is built on every get; its argument is the text entered as the new name.
        /// </summary>
        public RelayCommand<string> RenameProjectCommand {
            get {
                return new RelayCommand<string>(
                    (s) => {
                        try {
                            // Blank or whitespace-only names are ignored; s itself must not be
                            // null, because Trim is called on it.
                            if (!String.IsNullOrEmpty(s.Trim())) {
                                var ret = DopProjectListHandler.RenameProject(this.DopList, s);
                                // Only a non-null result from the handler is announced to
                                // listeners.
                                if (ret != null) {
                                    this.RaiseProjectListChanged(ret);
                                }
                            }
                        }
                        catch (DuplicateNameException) {
                            LandeZaMessageBox.Show(Resources.Message_ProjectName_AlreadyExists, Resources.RenameProject,
                                   LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Warning,
                                   LandeZaMessageBoxResult.Ok, LandeZaMessageBoxResult.Yes, false);
                        }
                        catch {
                            LandeZaMessageBox.Show(Resources.Message_ProjectName_Generic, Resources.RenameProject,
                                   LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Warning,
                                   LandeZaMessageBoxResult.Ok, LandeZaMessageBoxResult.Yes, false);
                        }

                    }
                    );
            }
        }

        /// <summary>
        /// Accepts data that carries a List&lt;IDopItem&gt; whatever kind of list this is, or
        /// otherwise any data an editable list says it can drop; because &amp;&amp; binds tighter
        /// than ||, the IEditableDopList check applies only to the second case.
        /// </summary>
        public bool CanAddItems(IDropCommandData dropData) {
            return dropData.DataObject.GetData(typeof(List<IDopItem>)) != null
                    || this.dopList is IEditableDopList
                    && ((IEditableDopList)this.dopList).CanDrop(dropData.ToDropData());
        }

        public void AddItems(IDropCommandData dropCommandData) {
            if (dropCommandData == null) {
                throw new ArgumentNullException("dropCommandData");
            }

            // Only editable lists take items; for any other list the call does nothing.
            var editableDopList = this.dopList as IEditableDopList;
            if (editableDopList != null) {
                var dopItems = dropCommandData.DataObject.GetData(typeof(List<IDopItem>)) as List<IDopItem>;
                int count;
                if (dopItems != null) {
                    // The status uses the count returned by the list's AddItems.
                    count = editableDopList.AddItems(dopItems);
                    this.UpdateLastAdditionDisplayStatus(count);
                }
                else {
                    var dropData = dropCommandData.ToDropData();
                    if (editableDopList.CanDrop(dropData)) {
                        // Drop returns no count, so the number added is measured as the change in
                        // ItemsCount; for example, 12 before and 15 after reports 3.
                        var prevItemsCount = this.dopList.ItemsCount;
                        editableDopList.Drop(dropData);
                        this.UpdateLastAdditionDisplayStatus(this.dopList.ItemsCount - prevItemsCount);
                    }
                }
            }
        }

        public override void Cleanup() {
            // Removes the same two subscriptions made in the constructor, so the list stops
            // calling back into this view model.
            this.dopList.Unsubscribe(OnProjectNameChanged, a => a.Name);
            this.dopList.CollectionChanged -= OnItemsCountChanged;
            base.Cleanup();
        }
        #region Private Methods

        private void UpdateLastAdditionDisplayStatus(int dopItemsAddedCount) {
            // Uses the singular-or-none message for 0 or 1 items and the plural message otherwise;
            // for example, 3 formats AddedImagesMessage with 3.
            this.LastAdditionDisplayStatus = string.Format(dopItemsAddedCount <= 1 ? Resources.OneOrZeroImageAddedMessage : Resources.AddedImagesMessage, dopItemsAddedCount);
            RaisePropertyChanged(() => this.LastAdditionDisplayStatus);
        }

        private void ResetLastAdditionDisplayStatus() {
            // Null means no addition message is shown.
            this.LastAdditionDisplayStatus = null;
            RaisePropertyChanged(() => this.LastAdditionDisplayStatus);
        }

        #endregion

        public DopProjectViewModel(IDopList projectList) {
            if (projectList == null) {
                throw new ArgumentNullException("projectList");
            }

            // Assigning through the property copies the name and date before any subscription is
            // in place.
            this.DopList = projectList;
            this.dopList.Subscribe(OnProjectNameChanged, a => a.Name);
            // The field is set directly, so no change notification is raised during construction.
            this.numberOfImages = this.dopList.ItemsCount;
            this.dopList.CollectionChanged += OnItemsCountChanged;
        }

        private void RaiseProjectListChanged(IDopList list) {
            Action<IDopList> handler = this.ProjectListChanged;
            if (handler != null) {
                handler(list);
            }
        }

        /// <summary>
        /// Any add, remove or reset re-reads ItemsCount instead of using the counts carried by the
        /// event.
        /// </summary>
        private void OnItemsCountChanged(object sender, NotifyCollectionChangedEventArgs e) {
            this.NumberOfImages = this.dopList.ItemsCount;
        }

        private void OnProjectNameChanged(object sender, PropertyChangedEventArgs args) {
            // Passing the change through Name also ends edit mode.
            this.Name = this.dopList.Name;
        }
    }
}
