/*
 * Base for film-strip filters that decide whether a processing item passes. The public Filter
 * rejects everything while the filter is disabled or when the object is not a
 * ProcessingItemViewModel, and only then asks the subclass's DoFilter. The display name and filter
 * key are fixed at construction, and subclasses may change them through protected setters. Five
 * optional icon slots are filled by subclasses, using ConvertToBitmapImage.
 */
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.UI.Processing;
using PelveNex.Extensibility;
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    /// <summary>
    /// Base class for filter items
    /// </summary>
    public abstract class ProcessingItemFilterBase : IProcessingItemFilter
    {
        private string displayName = string.Empty;
        private string filterName = string.Empty;
        
        private bool enabled = true;
        /// <summary>
        /// Subclasses assign these, and any slot left unset reads as null through its property.
        /// </summary>
        protected BitmapImage icon1, icon2, icon3, icon4, icon5;

        protected abstract bool DoFilter(ProcessingItemViewModel itemViewModel);

        public ProcessingItemFilterBase( String name,  String field)
        {
            displayName = name;
            filterName = field;
        }

        public string DisplayName
        {
            get
            {
                return displayName;
            }

            protected set
            {
                displayName = value;
            }
        }

        public string FilterName
        {
            get
            {
                return filterName;
            }

            protected set
            {
                filterName = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        public BitmapImage Icon1
        {
            get
            {
                return icon1;
            }
        }

        public BitmapImage Icon2
        {
            get
            {
                return icon2;
            }
        }

        public BitmapImage Icon3
        {
            get
            {
                return icon3;
            }
        }

        public BitmapImage Icon4
        {
            get
            {
                return icon4;
            }
        }

        public BitmapImage Icon5
        {
            get
            {
                return icon5;
            }
        }

        /// <summary>
        /// A disabled filter rejects every item, so DoFilter is never reached while Enabled is
        /// false.
        /// </summary>
        public bool Filter(object item)
        {
            if (!Enabled)
                return false;

            // Null and every other type are rejected here, so DoFilter always receives a non-null
            // view model.
            if (!(item is ProcessingItemViewModel))
                return false;

            return DoFilter(item as ProcessingItemViewModel);
        }

        /// <summary>
        /// A null or empty path gives null. The path must be an absolute URI, because a relative
        /// one makes the Uri constructor throw, and exceptions from loading are swallowed here.
        /// </summary>
        protected static BitmapImage ConvertToBitmapImage(string path)
        {
            BitmapImage image = null;
            if (!string.IsNullOrEmpty(path))
            {
                try
                {
                    image = new BitmapImage();
                    image.BeginInit();
                    image.UriSource = new Uri(path);
                    image.EndInit();
                }
                catch (Exception)
                {
                }
            }
            return image;
        }
    }
}
