using System;
using System.Linq.Expressions;
using System.Windows;
using Solvanex.Mvvm.Commands;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
using PelveNex.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Implementation
{
	/// <summary>View model class for CacheService preferences.</summary>
	public class CacheServiceViewModel : PreferencesViewModel, ICacheServiceViewModel
	{
		/// <summary>Represents one megabyte in bytes.</summary>
		public const ulong MoDefault = 1048576;

		private readonly ICacheService cacheService;
		private readonly ICommand clearCommand;


		/// <summary>Creates new instance of <see cref="CacheServiceViewModel"/> that implements <see cref="ViewModelBase"/>.</summary>
		/// <param name="cacheService">CacheService.</param>
		public CacheServiceViewModel(ICacheService cacheService)
		{
			if (cacheService == null) throw new ArgumentNullException(nameof(cacheService));
			this.cacheService = cacheService;
		    // The command ignores its parameter and has no CanExecute condition, so clearing is
		    // always offered.
		    clearCommand = new RelayCommand(o =>
		    {
		        Clear();
		    });
		}

		#region ICacheServiceViewModel members

		/// <summary>Gets minimum cache size (unit is MB).</summary>
		public int CacheMinSize
		{
			// Integer division rounds down, so a value of 1.5 MB in bytes shows as 1.
			get { return (int) ByteToMegaByte(CacheService.CacheMinSize); }
		}

		/// <summary>Gets maximum cache size (unit is MB).</summary>
		public int CacheMaxSize
		{
			get { return (int) ByteToMegaByte(CacheService.CacheMaxSize); }
		}

		/// <summary>Gets default cache size (unit is MB).</summary>
		public int CacheDefaultSize
		{
			get { return (int) ByteToMegaByte(CacheService.CacheDefaultSize); }
		}

		/// <summary>Get and Set CacheLocationPath.</summary>
		public string CacheLocationPath
		{
			get
			{
				return CacheService.CacheLocationPath;
			}
			set
			{
			    CacheService.CacheLocationPath = value;

			    RaisePropertyChanged(() => CacheLocationPath);
			}
		}

		/// <summary>Get and Sets CacheSize (unit is MB).</summary>
		public int CacheSize
		{
			get { return (int) ByteToMegaByte(CacheService.CacheSize); }
		    set
		    {
                // Zero or negative sizes are rejected here; upper bounds are left to the cache
                // service.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException();

                // 100 MB becomes 100 * 1048576 = 104857600 bytes.
                CacheService.CacheSize = MegaByteToByte((ulong)value);
		        RaisePropertyChanged(() => CacheSize);

		    }
		}

		/// <summary>Gets current cache size (unit is Bytes).</summary>
		public ulong CurrentCacheSize
		{
			get { return CacheService.CurrentCacheSize; }
		}

        /// <summary>Gets current cache size (unit is MB).</summary>
        public ulong CurrentCacheSizeMB
        {
            get { return ByteToMegaByte(CacheService.CurrentCacheSize); }
        }

	    public ICommand ClearCommand
	    {
	        get { return clearCommand; }
	    }

	    #endregion

		/// <summary>Gets the cache service.</summary>
		/// <value>The cache service.</value>
		protected ICacheService CacheService
		{
			get { return cacheService; }
		}

		/// <summary>Saves Settings.</summary>
		public override void Save()
		{
			CacheService.SaveSettings();
		}

		/// <summary>Perform cache cleaning.</summary>
		public void Clear()
		{
			CacheService.Clear();
			// Clearing changes the used size, so both of its views are refreshed.
			RaisePropertiesChanged(() => CurrentCacheSize, () => CurrentCacheSizeMB);
		}

        /// <summary>Converts Mega byte value to Bytes.</summary>
        /// <param name="megaBytes">Value in MB.</param>
        private ulong MegaByteToByte(ulong megaBytes)
        {
            // ulong multiplication with no check; very large MB values would wrap silently.
            return megaBytes*MoDefault;
        }
        /// <summary>Converts byte value to MB.</summary>
        /// <param name="bytes">Value in Bytes.</param>
        private ulong ByteToMegaByte(ulong bytes)
        {
            return bytes / MoDefault;
        }
	}
}
