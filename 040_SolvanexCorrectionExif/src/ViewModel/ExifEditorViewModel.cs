namespace Solvanex.Correction.Exif.ViewModel
{
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Metadata;
    using Solvanex.Correction.Common.ViewModel;
    using GalaSoft.MvvmLight;

    /// <summary>
    /// The exif editor view model.
    /// </summary>
    class ExifEditorViewModel : CorrectionPaletteViewModelBase<IExifCorrection>
    {
        #region Properties

        public string ExifAuthor
        {
            get
            {
                // Precedence: a stored non-empty value, then the image's own metadata, otherwise
                // null. A stored empty string falls through to the metadata.
                if (this.Controller.HasValue<IExifCorrection>(exifCorrection => exifCorrection.ExifAuthor))
                {
                    var exifAuthor = this.Controller.GetValue<IExifCorrection>(exifCorrection => exifCorrection.ExifAuthor) as string;
                    if (!string.IsNullOrEmpty(exifAuthor))
                    {
                        return exifAuthor;
                    }
                }

                // Metadata is read only when the HasMetadata flag is set in the source state.
                if ((this.Controller.SourceItemState & SourceItemState.HasMetadata) == SourceItemState.HasMetadata)
                {
                    IDOPMetadata itemMetadata = ((IDopMetadataHolder)this.Controller.Source.AssociatedItem.Source).Metadata;

                    if (!string.IsNullOrEmpty(itemMetadata.Author))
                    {
                        return itemMetadata.Author;
                    }
                }

                return null;
            }

            set
            {
                // The value is stored as given, even when empty; reading it back then falls back
                // to the image metadata.
                this.Controller.SetValue<IExifCorrection>(p => p.ExifAuthor, value);

                // HACK: to raise the visible property
                this.RaisePropertyChanged(() => this.ExifAuthorTooltipVisible);
            }
        }

        /// <summary>
        /// True only when at least one field has a stored value. A value shown from the image
        /// metadata does not count.
        /// </summary>
        public override bool IsPresetIncluded
        {
            get
            {
                // The parameters can be sent to the engine only when they have an internal value
                if (this.Controller.HasValue<IExifCorrection>(p => p.ExifAuthor) ||
                    this.Controller.HasValue<IExifCorrection>(p => p.ExifCopyright))
                {
                    return true;
                }

                return false;
            }

            set
            {
                // do nothing, as the parameters are manually added to the Controller by system
            }
        }

        public bool ExifAuthorTooltipVisible
        {
            // Uses the displayed author, so a value that comes only from the image metadata also
            // shows the tooltip.
            get { return !string.IsNullOrEmpty(this.ExifAuthor); }
        }

        public string ExifCopyright
        {
            get
            {
                if (this.Controller.HasValue<IExifCorrection>(exifCorrection => exifCorrection.ExifCopyright))
                {
                    // Same precedence as ExifAuthor: stored non-empty value, then image metadata,
                    // otherwise null.
                    var exifCopyright = this.Controller.GetValue<IExifCorrection>(exifCorrection => exifCorrection.ExifCopyright) as string;
                    if (!string.IsNullOrEmpty(exifCopyright))
                    {
                        return exifCopyright;
                    }
                }

                if ((this.Controller.SourceItemState & SourceItemState.HasMetadata) == SourceItemState.HasMetadata)
                {
                    IDOPMetadata itemMetadata = ((IDopMetadataHolder)this.Controller.Source.AssociatedItem.Source).Metadata;

                    if (!string.IsNullOrEmpty(itemMetadata.Copyright))
                    {
                        return itemMetadata.Copyright;
                    }
                }

                return null;
            }

            set
            {
                this.Controller.SetValue<IExifCorrection>(p => p.ExifCopyright, value);

                // HACK: to raise the visible property
                this.RaisePropertyChanged(() => this.ExifCopyrightTooltipVisible);
            }
        }

        public bool ExifCopyrightTooltipVisible
        {
            get { return !string.IsNullOrEmpty(this.ExifCopyright); }
        }

        #endregion

        /// <summary>
        /// Controller initialized method
        /// </summary>
        /// <param name="newController">The new Controller to which this ViewModel should be connected</param>
        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            // exif editor is always visible so active checkbox should be hidden
            this.IsActiveVisible = false;

            // Notify all properties, so we can see if a setting exist and show it in the control
            this.RaisePropertyChanged(() => this.ExifAuthor);
            this.RaisePropertyChanged(() => this.ExifCopyright);
            this.RaisePropertyChanged(() => this.ExifAuthorTooltipVisible);
            this.RaisePropertyChanged(() => this.ExifCopyrightTooltipVisible);
        }

        /// <summary>
        /// Always true; the setter ignores the value, so the palette never becomes inactive.
        /// </summary>
        public override bool Active
        {
            get
            {
                // palette complies with all views, this is why we should always return true
                return true;
            }

            set
            {
                // do nothing, palette will never be deactivated
            }
        }
    }
}
