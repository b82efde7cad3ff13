/*
 * Holds the user's Flickr upload choices (photo set, tags, privacy, family and friends visibility)
 * and loads the data behind them. LoadDataAsync requests photo sets. When the client reports them,
 * the handler stores them and then requests the user's tags. Both handlers run on the dispatcher.
 * Tag suggestions become FlickrTagViewModel items, and an item is disabled whenever its name
 * already appears in the Tags text, whether it was typed or added with AddTagCommand. Load errors
 * are logged and sent as dialog messages under the token supplied by the owner.
 */
namespace FlickrExport.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Input;
    using System.Windows.Threading;

    using PelveNex.Extensions;
    using PelveNex.Interfaces;
    using PelveNex.Logger.Extension;
    using PelveNex.ViewModel;

    using Solvanex.Mvvm.Commands;
    using Solvanex.Mvvm.DialogBox;
      
    using FlickrExport.Exceptions;
    using FlickrExport.Interfaces;
    using FlickrExport.Utils;

    using FlickrNet;

    using GalaSoft.MvvmLight.Messaging;

    internal class FlickrSettingsViewModel : ViewModelBase
    {
        private const char TagSeparator = ' ';
        private readonly IFlickrClient flickrClient;
        private readonly IDispatcherHelper dispatcher;
        /// <summary>
        /// This token is chosen by the owner so that error dialogs reach the owner's recipients.
        /// </summary>
        private readonly object messengerToken;

        private string photoSet;
        private PhotosetCollection photoSets;
        private IEnumerable<FlickrTagViewModel> userTags;
        private string tags;
        private FlickrPrivacy privacy;
        private FlickrVisibility visibility;

        #region Constructors
        public FlickrSettingsViewModel(IFlickrClient flickrClient, IDispatcherHelper dispatcher, object messengerToken)
        {
            if (flickrClient == null)
            {
                throw new ArgumentNullException("flickrClient");
            }

            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            this.flickrClient = flickrClient;
            this.dispatcher = dispatcher;

            this.messengerToken = messengerToken;

            this.AddTagCommand = new RelayCommand<FlickrTagViewModel>(this.AddTag, this.CanAddTag);

            this.RegisterEvents();
        }
        #endregion

        #region Properties/Indexers

        /// <summary>
        /// This sets the flags without raising any change notification. The owner assigns it once,
        /// through an object initializer, when it creates this view model.
        /// </summary>
        public FlickrVisibility FlickrVisibility
        {
            get
            {
                return this.visibility;
            }

            set
            {
                this.visibility = value;
            }
        }

        /// <summary>
        /// This reads true only when Privacy is Private and the Family flag is set. The setter
        /// compares against that getter, so while Privacy is not Private, setting false does
        /// nothing and keeps the stored flag. Setting true adds the flag, but the property still
        /// reads false until Privacy becomes Private.
        /// </summary>
        public bool IsVisibleToFamily
        {
            get
            {
                return this.Privacy == FlickrPrivacy.Private &&
                       this.visibility.HasFlag(FlickrVisibility.Family);
            }
            set
            {
                if (this.IsVisibleToFamily != value)
                {
                    this.visibility = value ? this.visibility | FlickrVisibility.Family : this.visibility & ~FlickrVisibility.Family;
                    this.RaisePropertyChanged(() => this.IsVisibleToFamily);
                }
            }
        }

        public bool IsVisibleToFriends
        {
            get
            {
                return this.Privacy == FlickrPrivacy.Private &&
                       this.visibility.HasFlag(FlickrVisibility.Friends);
            }
            set
            {
                if (this.IsVisibleToFriends != value)
                {
                    this.visibility = value ? this.visibility | FlickrVisibility.Friends : this.visibility & ~FlickrVisibility.Friends;
                    this.RaisePropertyChanged(() => this.IsVisibleToFriends);
                }
            }
        }

        public string PhotoSet
        {
            get
            {
                return this.photoSet;
            }
            set
            {
                if (this.photoSet != value)
                {
                    this.photoSet = value;
                    this.RaisePropertyChanged(() => this.PhotoSet);
                }
            }
        }

        public PhotosetCollection PhotoSets
        {
            get
            {
                return this.photoSets;
            }
            private set
            {
                if (this.photoSets != value)
                {
                    this.photoSets = value;
                    this.RaisePropertyChanged(() => this.PhotoSets);
                }
            }
        }

        /// <summary>
        /// Both visibility checkboxes are raised here because their getters depend on Privacy.
        /// </summary>
        public FlickrPrivacy Privacy
        {
            get
            {
                return this.privacy;
            }
            set
            {
                if (this.privacy != value)
                {
                    this.privacy = value;
                    this.RaisePropertyChanged(() => this.Privacy);
                    this.RaisePropertyChanged(() => this.IsVisibleToFamily);
                    this.RaisePropertyChanged(() => this.IsVisibleToFriends);
                }
            }
        }
        /// <summary>
        /// Every change re-checks which tag suggestions are already present in the text.
        /// </summary>
        public string Tags
        {
            get
            {
                return this.tags;
            }
            set
            {
                if (this.tags != value)
                {
                    this.tags = value;
                    this.RaisePropertyChanged(() => this.Tags);
                    this.RefreshUserTags();
                }
            }
        }

        /// <summary>
        /// Setting a new list re-checks it against the current Tags text, so tags already typed
        /// start out disabled.
        /// </summary>
        public IEnumerable<FlickrTagViewModel> UserTags
        {
            get
            {
                return this.userTags;
            }
            private set
            {
                if (this.userTags != value)
                {
                    this.userTags = value;
                    this.RaisePropertyChanged(() => this.UserTags);
                    this.RefreshUserTags();
                }
            }
        }

        public ICommand AddTagCommand { get; private set; }
        #endregion

        #region Methods

        public override void Cleanup()
        {
            this.UnregisterEvents();
            base.Cleanup();
        }

        public void LoadDataAsync()
        {
            this.flickrClient.GetPhotoSetsAsync();
        }
        
        /// <summary>
        /// If the text does not already end in a space, one is appended to the field first, without
        /// a notification. The append through the Tags property then raises the notification and
        /// refreshes the suggestions. Names that contain whitespace are quoted: for "sunset" plus
        /// "New York" the text becomes sunset "New York" followed by a space. A null Tags simply
        /// becomes the new tag.
        /// </summary>
        private void AddTag(FlickrTagViewModel tagViewModel)
        {
            if (this.tags != null)
            {
                if (!this.tags.EndsWith(TagSeparator.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                {
                    this.tags += " ";
                }
            }

            if( tagViewModel.Name.Any(char.IsWhiteSpace) ) 
            {
                this.Tags += "\"" + tagViewModel.Name + "\" ";
            }
            else
            {
                this.Tags += tagViewModel.Name + " ";
            }
            tagViewModel.IsEnabled = false;
        }

        /// <summary>
        /// A null parameter gives false, so the command stays disabled until a tag is passed to it.
        /// </summary>
        private bool CanAddTag(FlickrTagViewModel tagViewModel)
        {
            if(tagViewModel == null)
            {
                return false;
            }
            return tagViewModel.IsEnabled;
        }

        private void HandleFlickrError(Exception exception)
        {
            Log.Helper.Flickr().Error(exception);
            LandeZaDialogMessage message = new LandeZaDialogMessage(exception.Message);

            Messenger.Default.Send(message, this.messengerToken);
        }

        /// <summary>
        /// When Tags is empty, every suggestion is enabled again. Otherwise each RawName must
        /// appear as a whole token, bounded by the start of the text or whitespace and by
        /// whitespace or the end of the text, optionally wrapped in the same number of quote
        /// characters. For example, "sky" is disabled by the text sky "New York", but the text
        /// skyline does not disable it.
        /// </summary>
        private void RefreshUserTags()
        {
            if (this.userTags == null || this.userTags.IsEmpty())
            {
                return;
            }

            if (string.IsNullOrEmpty(this.tags))
            {
                this.userTags.ForEach(x => x.IsEnabled = true);
            }
            else
            {
                foreach (var tag in this.userTags)
                {
                    var pattern = @"(\A|\s)(""*)" + Regex.Escape(tag.RawName) + @"\2(\s|\Z)";
                    tag.IsEnabled = !Regex.Match(this.tags, pattern).Success;
                }
            }
        }
        #region register/unregister events
        private void RegisterEvents()
        {
            this.flickrClient.PhotoSetsLoaded += this.OnPhotoSetsLoadCompleted;
            this.flickrClient.UserTagsLoaded += this.OnUserTagsLoadCompleted;
        }

        private void UnregisterEvents()
        {
            this.flickrClient.PhotoSetsLoaded -= this.OnPhotoSetsLoadCompleted;
            this.flickrClient.UserTagsLoaded -= this.OnUserTagsLoadCompleted;
        }
        #endregion
        #region Events raisers

        /// <summary>
        /// Tags are requested only after photo sets load without error, so a photo-set failure also
        /// means no tag suggestions.
        /// </summary>
        private void OnPhotoSetsLoadCompleted(PhotosetCollection result, Exception exception)
        {
            this.dispatcher.DispatchAsync(
                    () =>
                    {
                        if (exception != null)
                        {
                            this.HandleFlickrError(exception);
                        }
                        else
                        {
                            this.PhotoSets = result;
                            this.flickrClient.GetUserTagsAsync();
                        }
                    },
                    DispatcherPriority.Normal);
        }

        /// <summary>
        /// A tag counts as automatic when it starts with "vision:" and also contains "=". Plain
        /// "vision" is kept.
        /// </summary>
        private bool IsFlickrAutoTag(string tag)
        {
            return tag.StartsWith("vision:") && tag.Contains("=");
        }

        /// <summary>
        /// Each entry uses its first raw form, so an entry with no raw forms would throw. ToArray
        /// fixes the view model instances, so the IsEnabled flags set on them persist across later
        /// enumerations.
        /// </summary>
        private void OnUserTagsLoadCompleted(RawTagCollection result, Exception exception)
        {
            this.dispatcher.DispatchAsync(
                   () =>
                   {
                       if (exception != null)
                       {
                           this.HandleFlickrError(exception);
                       }
                       else
                       {
                           this.UserTags = result
                                    .Where(x => !IsFlickrAutoTag(x.RawTags[0]))
                                    .Select(x => new FlickrTagViewModel(x.RawTags[0]))
                                    .ToArray();
                       }
                   },
                   DispatcherPriority.Normal);
        }
        #endregion
        #endregion Methods
    }
}
