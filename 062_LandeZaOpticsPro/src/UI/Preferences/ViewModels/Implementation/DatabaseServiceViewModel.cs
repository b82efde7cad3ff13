using System;
using System.Linq.Expressions;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Implementation
{
	/// <summary>View model class for DatabaseService preferences.</summary>
	public class DatabaseServiceViewModel : PreferencesViewModel, IDatabaseServiceViewModel
	{
		private readonly IDopDatabaseService databaseService;

	    private string folderBdd;


		/// <summary>Creates new instance of <see cref="DatabaseServiceViewModel"/> that implements <see cref="ViewModelBase"/>.</summary>
		/// <param name="databaseService">DatabaseService.</param>
		public DatabaseServiceViewModel(IDopDatabaseService databaseService)
		{
			if (databaseService == null) throw new ArgumentNullException(nameof(databaseService));
			this.databaseService = databaseService;
            // Starts with the current location so an untouched field does not trigger a move on
            // save.
            FolderBDD = DatabaseFolderPath;
		}

		#region IDatabaseServiceViewModel members

		/// <summary>Gets the path to database.</summary>
		/// <value>The path to database.</value>
		public string DatabaseFolderPath
		{
			get { return DatabaseService.DatabaseFolderPath; }
		}

		/// <summary>Gets or sets the folder bdd.</summary>
		/// <value>The folder bdd.</value>
		public string FolderBDD
		{
            get { return folderBdd; }
            set
            {
                folderBdd = value;
                RaisePropertyChanged(() => FolderBDD);
            }
        }


        #endregion

		/// <summary>Gets the database service.</summary>
		/// <value>The database service.</value>
		protected IDopDatabaseService DatabaseService
		{
			get { return databaseService; }
		}


		/// <summary>Saves content.</summary>
		public override void Save()
		{
			// Throws when the field is empty, which WPF does not block, so callers must catch or
			// validate first.
			if (string.IsNullOrEmpty(FolderBDD))
				throw new ArgumentException("Folder cannot be null or empty.");

			// Moves the database only when the folder differs, using exact, case-sensitive string
			// comparison.
			if (DatabaseService.DatabaseFolderPath != FolderBDD)
				DatabaseService.MoveDatabase(FolderBDD);
		}
	}
}
