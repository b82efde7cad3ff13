/*
 * Live view of an item's rating. Reads go through the injected rating helper, writes go straight
 * to the item, and Changed fires whenever the item reports that its Rating property changed. The
 * constructor subscribes to the item's PropertyChanged, so Dispose must be called to detach; until
 * then the item keeps a reference to this object.
 */
#region Usings

using System;
using System.ComponentModel;
using Solvanex.Interfaces.Image.Metadata;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PostSharp.Patterns.Contracts;

#endregion

namespace Solvanex.Correction.Exif.Metadata
{
    internal class Rating : IRating
    {
        private readonly IDopItem item;
        private readonly IRatingHelper ratingHelper;

        public Rating([NotNull] IDopItem item, [NotNull] IRatingHelper ratingHelper)
        {
            this.item = item;
            this.ratingHelper = ratingHelper;
            this.RegisterEvents();
        }

        public event Action Changed;

        public LandeZa.OpticsPro.Interfaces.Rating? Current
        {
            get => this.ratingHelper.GetRating(this.item);
            // Assigning null stores Rating.Nothing on the item rather than leaving the value
            // unset.
            set => this.item.Rating = value.GetValueOrDefault(LandeZa.OpticsPro.Interfaces.Rating.Nothing);
        }

        public bool HasDopRating => this.ratingHelper.HasDopRating(this.item);

        public bool HasXmpRating => this.ratingHelper.HasXmpRating(this.item);

        public bool HasExifRating => this.ratingHelper.HasExifRating(this.item);

        public void Dispose()
        {
            this.UnregisterEvents();
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other property are ignored, and so is a null or empty property name,
            // which would otherwise mean that all properties changed.
            if (e.PropertyName != nameof(IDopInputItem.Rating))
            {
                return;
            }

            this.RaiseChanged();
        }

        private void RegisterEvents()
        {
            this.item.PropertyChanged += this.OnItemPropertyChanged;
        }

        private void UnregisterEvents()
        {
            this.item.PropertyChanged -= this.OnItemPropertyChanged;
        }

        private void RaiseChanged()
        {
            // Changed is raised synchronously, on whatever thread raised the item's
            // PropertyChanged.
            this.Changed?.Invoke();
        }
    }
}
