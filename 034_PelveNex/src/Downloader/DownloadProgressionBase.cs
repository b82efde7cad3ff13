/*
 * Base for download progress objects whose percentage only subclasses can set, with each
 * assignment reported through the PropertyChanged event.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using PelveNex.DataBinding.Extensions;

namespace PelveNex.Downloader
{
    public abstract class DownloadProgressionBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Not clamped, so any int a subclass assigns is stored and reported.
        /// </summary>
        private int progressPercentage;

        public event PropertyChangedEventHandler PropertyChanged;

        public int ProgressPercentage
        {
            get
            {
                return progressPercentage;
            }
            protected set
            {
                progressPercentage = value;
                // Runs on every set, even when the value is unchanged.
                Notify(() => ProgressPercentage);
            }
        }

        protected void Notify(Expression<Func<object>> expression)
        {
            // Hands the event and the property expression to the PropertyChanged.Notify extension
            // method.
            PropertyChanged.Notify(expression);
        }
    }
}
