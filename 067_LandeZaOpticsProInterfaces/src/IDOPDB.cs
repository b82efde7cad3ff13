using LandeZa.OpticsPro.Interfaces.ImportPlugin;

namespace LandeZa.OpticsPro.Interfaces
{
	/// <summary>
	/// Contract for the local database used by import extensions.
	/// </summary>
	public interface IDOPDB
	{
		/// <summary>
		/// The file path of the underlying database
		/// </summary>
		string DatabaseFilePath { get; }

		/// <summary>
		/// Copy a database to a new position.
		/// </summary>
		/// <param name="sourceFile">the original database</param>
		/// <param name="destPath">the target path</param>
		/// <returns>true if the database was copied</returns>
		bool CopyDatabase(string sourceFile, string destPath);

		/// <summary>
		/// Request execution of SQL commands.
		/// </summary>
		/// <param name="commandText">the sql command</param>
		/// <param name="parameters">additional parameters</param>
		/// <returns>the number of rows affected</returns>
		int ExecuteSQLCommand(string commandText, params object[] parameters);

		/// <summary>
		/// Open a database
		/// </summary>
		/// <param name="filePath">the database file name and location</param>
		/// <returns>true, if the DB could be opened.</returns>
		bool OpenDatabase(string filePath);

		/// <summary>
		/// Store changes in the database
		/// </summary>
		void SaveChanges();

		/// <summary>
		/// Close all connections
		/// </summary>
		/// <param name="save">if the changes should be written to the DB</param>
		void Terminate(bool save = true);
	}
}
