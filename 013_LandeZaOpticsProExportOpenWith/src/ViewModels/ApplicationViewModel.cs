/*
 * Wraps an IApplication for data binding. File name, display name and last usage are read from the
 * application on every get, while the icon is fetched once during construction. If fetching the
 * icon fails, the failure is logged as a warning and the view model stays usable without an icon.
 */
using LandeZa.OpticsPro.Export.OpenWith.Utils;
using System;
using System.Runtime.ExceptionServices;
using System.Windows.Media;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PelveNex.ViewModel;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.Export.OpenWith.ViewModels
{
    public class ApplicationViewModel : ViewModelBase
    {
        private readonly IApplication application;

        public ApplicationViewModel(IApplication application)
        {
            if (application == null)
            {
                // A null application is rejected with ArgumentException before Initialize can read
                // it.
                throw new ArgumentException("application");
            }

            this.application = application;
            // This must run after the field is assigned, because Initialize reads the
            // application's Icon and FileName.
            this.Initialize();
        }

        public IApplication Application
        {
            get
            {
                return this.application;
            }
        }

        public string FileName
        {
            get
            {
                return this.application.FileName;
            }
        }

        public string DisplayName
        {
            get
            {
                return this.application.DisplayName;
            }
        }
        
        /// <summary>
        /// Stays null when the icon could not be retrieved.
        /// </summary>
        public ImageSource Icon { get; private set; }

        public DateTime LastUsage
        {
            get
            {
                return this.application.LastUsage;
            }
        }

        /// <summary>
        /// Delegates to the application. LastUsage reflects the change the next time it is read.
        /// </summary>
        public void UpdateLastUsage()
        {
            this.application.SetLastUsage();
        }
        
        /// <summary>
        /// The attribute lets the catch below also receive corrupted-state exceptions such as
        /// access violations, which the .NET Framework would otherwise not deliver to managed catch
        /// blocks. This keeps a failing icon lookup from escaping the constructor.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void Initialize()
        {
            try
            {
                this.Icon = this.application.Icon;
            }
            catch (Exception ex)
            {
                Log.Helper.OpenWith().Warn(ex, "Unable to retrieve recent application informations (application: {0})", this.application.FileName);
            }
        }
    }
}
