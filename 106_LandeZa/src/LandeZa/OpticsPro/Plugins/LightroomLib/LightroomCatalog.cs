/*
 * Reads a Lightroom catalog, which is an SQLite database, and exposes its folder, collection and
 * quick-collection trees and the image files under them. CatalogFactory reads the catalog's
 * Adobe_DBVersion value, maps it to a version and picks a subclass for the newer ranges, with this
 * base class serving the oldest supported range. Most fetch methods open their own short-lived
 * connection from Path, while FetchFiles and the connection overload of FetchOriginalFilePath use
 * a connection the caller has already opened. The three roots and the version are fetched lazily
 * and cached in fields, but the table list is queried again on every read. Failures are caught and
 * reported as false or null, except Busy and Locked errors, which the inner FetchOriginalFilePath
 * passes up to the outer one.
 */
using LandeZa.OpticsPro.Plugins.LightroomLib.Properties;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;

namespace LandeZa.OpticsPro.Plugins.LightroomLib
{
	public class LightroomCatalog : INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null if the version cannot be read, is not supported, or is below LR14. The
		/// newest range is tested first, so a version at or above LR30 gets LightroomCatalogLR30,
		/// one from LR20 up to LR30 gets LightroomCatalogLR20, and one from LR14 up to LR20 gets
		/// this base class.
		/// </summary>
		public static LightroomCatalog CatalogFactory(string i_pathCatalogFile)
		{
			ulong dbVersion = 0UL;
			if (!LightroomCatalog.FetchCatalogVersion(i_pathCatalogFile, out dbVersion))
			{
				return null;
			}
			int version = LightroomVersion.ReadVersion(dbVersion);
			if (!LightroomVersion.IsSupportedVersion(version))
			{
				return null;
			}
			LightroomCatalog lightroomCatalog = null;
			if (version >= LightroomVersion.LR30)
			{
				lightroomCatalog = new LightroomCatalogLR30();
			}
			else if (version >= LightroomVersion.LR20)
			{
				lightroomCatalog = new LightroomCatalogLR20();
			}
			else
			{
				// Reached only after IsSupportedVersion has passed for a version below LR20, and
				// still rejects anything below LR14.
				if (version < LightroomVersion.LR14)
				{
					return null;
				}
				lightroomCatalog = new LightroomCatalog();
			}
			// Path is assigned after construction, so no constructor can rely on it.
			lightroomCatalog.Path = i_pathCatalogFile;
			return lightroomCatalog;
		}

		public LightroomCatalog()
		{
		}

		public string Path
		{
			get
			{
				return this.path;
			}
			set
			{
				this.path = value;
			}
		}

		/// <summary>
		/// Uses the caller's connection and neither opens nor closes it. Quick collections are
		/// selected by tag kind rather than by ID, while collections and folders are selected by
		/// the tag's ID. Any other tag type returns false without running a query. Files come back
		/// in positionInCollection order.
		/// </summary>
		public virtual bool FetchFiles(SQLiteConnection i_conn, LightroomTagInfo i_tagParent, out LightroomFiles o_lstFiles)
		{
			o_lstFiles = null;
			bool result;
			try
			{
				string cmdText = string.Empty;
				TagType tagType = i_tagParent.TagType;
				if (tagType == TagType.AgQuickCollectionTagKind)
				{
					cmdText = "SELECT f.id_local, f.absolutePath \r\nFROM AgLibraryTagImage AS ti \r\nJOIN Adobe_images AS i ON i.id_local=ti.image\r\nJOIN adobe_imagefiles AS f ON f.id_local=i.rootFile\r\nWHERE tagKind ='AgQuickCollectionTagKind' ORDER BY positionInCollection";
				}
				else
				{
					if (tagType != TagType.AgCollectionTagKind && tagType != TagType.AgFolderTagKind)
					{
						return false;
					}
					// The numeric tag ID is formatted straight into the SQL text.
					cmdText = string.Format("SELECT f.id_local, f.absolutePath \r\nFROM AgLibraryTagImage AS ti \r\nJOIN Adobe_images AS i ON i.id_local=ti.image\r\nJOIN adobe_imagefiles AS f ON f.id_local=i.rootFile\r\nWHERE tag ={0} ORDER BY positionInCollection", i_tagParent.ID);
				}
				using (SQLiteCommand sqliteCommand = new SQLiteCommand(cmdText, i_conn))
				{
					using (SQLiteDataReader sqliteDataReader = sqliteCommand.ExecuteReader())
					{
						o_lstFiles = new LightroomFiles();
						while (sqliteDataReader.Read())
						{
							long localId = sqliteDataReader.GetInt64(0);
							string filePath = sqliteDataReader.GetString(1);
							if (filePath != null)
							{
								// Image and LocalID both receive the file row's id_local, not the
								// image row's id.
								LightRoomFile item = new LightRoomFile(this)
								{
									Image = localId,
									LocalID = localId,
									FilePath = filePath
								};
								o_lstFiles.Add(item);
							}
						}
						sqliteDataReader.Close();
						result = true;
					}
				}
			}
			catch
			{
				// A partly filled list is cleared and dropped, so on failure the caller gets null
				// rather than partial results.
				if (o_lstFiles != null)
				{
					o_lstFiles.Clear();
				}
				o_lstFiles = null;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// The root folder is the folder-kind tag with no parent. If no such row exists, the method
		/// still returns true but leaves the output null.
		/// </summary>
		protected virtual bool FetchFoldersRoot(out LightroomTagInfo o_taginfoRoot)
		{
			o_taginfoRoot = null;
			if (string.IsNullOrEmpty(this.path))
			{
				return false;
			}
			try
			{
				// Every method that opens its own connection uses this same string: synchronous
				// writes off, UTF-16 text, and 5-second timeouts.
				using (SQLiteConnection sqliteConnection = new SQLiteConnection(string.Format("data source=\"{0}\";synchronous=Off;useutf16encoding=True;connection timeout=5;default timeout=5", this.Path)))
				{
					sqliteConnection.Open();
					using (SQLiteCommand sqliteCommand = new SQLiteCommand("select id_local from AgLibraryTag where kindName='AgFolderTagKind' and parent is NULL", sqliteConnection))
					{
						object rootIdValue = sqliteCommand.ExecuteScalar();
						if (rootIdValue != null && !(rootIdValue is DBNull))
						{
							long rootId = (long)rootIdValue;
							o_taginfoRoot = LightroomTagInfo.TagInfoFactory(this, TagType.AgFolderTagKind);
							o_taginfoRoot.ID = rootId;
							o_taginfoRoot.ImagesCount = 0L;
							o_taginfoRoot.TagName = "root";
						}
					}
					sqliteConnection.Close();
				}
			}
			catch
			{
				o_taginfoRoot = null;
				return false;
			}
			return true;
		}

		public LightroomTagInfo FoldersRoot
		{
			get
			{
				// The out argument writes straight into the cached field. When the fetch fails or
				// finds nothing, the field stays null, so the next read queries again.
				if (this.foldersRoot == null && !this.FetchFoldersRoot(out this.foldersRoot))
				{
					return null;
				}
				return this.foldersRoot;
			}
		}

		/// <summary>
		/// Lists only the direct child folders of i_folder. o_iNewID always comes back as
		/// i_folder.ID unchanged.
		/// </summary>
		public virtual bool FetchFoldersFromFolderId(LightroomTagInfo i_folder, out List<IFileCollectionProvider> o_lstSubFolders, out long o_iNewID)
		{
			o_iNewID = i_folder.ID;
			o_lstSubFolders = null;
			if (string.IsNullOrEmpty(this.path))
			{
				return false;
			}
			bool result = false;
			try
			{
				using (SQLiteConnection sqliteConnection = new SQLiteConnection(string.Format("data source=\"{0}\";synchronous=Off;useutf16encoding=True;connection timeout=5;default timeout=5", this.path)))
				{
					sqliteConnection.Open();
					using (SQLiteCommand sqliteCommand = new SQLiteCommand(string.Format("select id_local, imagecountcache, name, parent from AgLibraryTag where kindName='AgFolderTagKind' and parent={0}", i_folder.ID), sqliteConnection))
					{
						using (SQLiteDataReader sqliteDataReader = sqliteCommand.ExecuteReader())
						{
							// Set before any row is read, so a folder with no subfolders yields
							// true and an empty list.
							result = true;
							o_lstSubFolders = new List<IFileCollectionProvider>();
							while (sqliteDataReader.Read())
							{
								string folderName = sqliteDataReader.GetString(2);
								LightroomTagInfo lightroomTagInfo = LightroomTagInfo.TagInfoFactory(this, TagType.AgFolderTagKind);
								lightroomTagInfo.ID = sqliteDataReader.GetInt32(0);
								if (sqliteDataReader["imagecountcache"] is DBNull)
								{
									lightroomTagInfo.ImagesCount = 0L;
								}
								else
								{
									// The cached count is read as a double and truncated, so 12.0
									// becomes 12. A NULL count becomes 0 instead.
									lightroomTagInfo.ImagesCount = (long)sqliteDataReader.GetDouble(1);
								}
								lightroomTagInfo.Parent = i_folder;
								lightroomTagInfo.TagName = folderName;
								// Children is read and the value discarded, so any work its getter
								// does happens while the list is being built.
								_ = lightroomTagInfo.Children;
								o_lstSubFolders.Add(lightroomTagInfo);
							}
						}
					}
				}
			}
			catch
			{
				if (o_lstSubFolders != null)
				{
					o_lstSubFolders.Clear();
				}
				o_lstSubFolders = null;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Reads tbl_name from sqlite_master. Indexes and triggers report the table they belong to,
		/// so DISTINCT keeps one entry per table.
		/// </summary>
		private bool FetchTables(out List<string> o_lstTableNames)
		{
			o_lstTableNames = null;
			if (string.IsNullOrEmpty(this.path))
			{
				return false;
			}
			bool result;
			try
			{
				using (SQLiteConnection sqliteConnection = new SQLiteConnection(string.Format("data source=\"{0}\";synchronous=Off;useutf16encoding=True;connection timeout=5;default timeout=5", this.Path)))
				{
					sqliteConnection.Open();
					using (SQLiteCommand sqliteCommand = new SQLiteCommand(sqliteConnection))
					{
						string commandText = "Select distinct tbl_name From MAIN.[sqlite_master]";
						sqliteCommand.CommandText = commandText;
						using (SQLiteDataReader sqliteDataReader = sqliteCommand.ExecuteReader())
						{
							o_lstTableNames = new List<string>();
							while (sqliteDataReader.Read())
							{
								if (!sqliteDataReader.IsDBNull(0))
								{
									string tableName = sqliteDataReader[0] as string;
									if (tableName != null)
									{
										o_lstTableNames.Add(tableName);
									}
								}
							}
							sqliteDataReader.Close();
						}
					}
					sqliteConnection.Close();
				}
				result = true;
			}
			catch
			{
				if (o_lstTableNames != null)
				{
					o_lstTableNames.Clear();
				}
				o_lstTableNames = null;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Not cached: each read opens the catalog again and returns a new list, or null on
		/// failure.
		/// </summary>
		public List<string> Tables
		{
			get
			{
				List<string> tables = null;
				if (!this.FetchTables(out tables))
				{
					return null;
				}
				return tables;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged with the given property name, and does nothing when there are no
		/// subscribers.
		/// </summary>
		public void UpdateProperty(string i_str)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(i_str));
			}
		}

		public bool SupportedCatalog
		{
			get
			{
				return LightroomVersion.IsSupportedVersion(this.Version);
			}
		}

		/// <summary>
		/// The version is stored as text and parsed into a ulong. The method returns false for an
		/// empty path, a missing row, a non-string or unparsable value, or any exception, and the
		/// output then stays 0.
		/// </summary>
		public static bool FetchCatalogVersion(string i_pathFile, out ulong o_uiDBVersion)
		{
			o_uiDBVersion = 0UL;
			bool result = false;
			if (string.IsNullOrEmpty(i_pathFile))
			{
				return result;
			}
			try
			{
				using (SQLiteConnection sqliteConnection = new SQLiteConnection(string.Format("data source=\"{0}\";synchronous=Off;useutf16encoding=True;connection timeout=5;default timeout=5", i_pathFile)))
				{
					sqliteConnection.Open();
					using (SQLiteCommand sqliteCommand = new SQLiteCommand("select value from Adobe_variablesTable where name='Adobe_DBVersion'", sqliteConnection))
					{
						object versionValue = sqliteCommand.ExecuteScalar();
						if (versionValue != null && !(versionValue is DBNull))
						{
							result = ulong.TryParse((string)versionValue, out o_uiDBVersion);
						}
					}
				}
			}
			catch
			{
				return false;
			}
			return result;
		}

		/// <summary>
		/// Once a version other than Unknown has been read, it is kept. While it is still Unknown,
		/// every read queries the catalog again.
		/// </summary>
		public int Version
		{
			get
			{
				ulong dbVersion;
				if (this.m_iLightroomVersion == LightroomVersion.Unknown && LightroomCatalog.FetchCatalogVersion(this.path, out dbVersion))
				{
					this.m_iLightroomVersion = LightroomVersion.ReadVersion(dbVersion);
				}
				return this.m_iLightroomVersion;
			}
		}

		/// <summary>
		/// Unlike the folders root, a missing root row is not checked for: the cast of the scalar
		/// then throws, and the method returns false.
		/// </summary>
		protected virtual bool FetchCollectionRoot(out LightroomTagInfo o_collRoot)
		{
			o_collRoot = null;
			bool result;
			if (string.IsNullOrEmpty(this.path))
			{
				result = false;
			}
			else
			{
				try
				{
					using (SQLiteConnection sqliteConnection = new SQLiteConnection(string.Format("data source=\"{0}\";synchronous=Off;useutf16encoding=True;connection timeout=5;default timeout=5", this.Path)))
					{
						sqliteConnection.Open();
						using (SQLiteCommand sqliteCommand = new SQLiteCommand("select id_local from AgLibraryTag where kindName='AgCollectionTagKind' and parent is NULL", sqliteConnection))
						{
							object rootIdValue = sqliteCommand.ExecuteScalar();
							long rootId = (long)rootIdValue;
							o_collRoot = LightroomTagInfo.TagInfoFactory(this, TagType.AgCollectionTagKind);
							o_collRoot.ID = rootId;
							o_collRoot.ImagesCount = 0L;
							o_collRoot.TagName = "root";
							sqliteCommand.Dispose();
						}
						sqliteConnection.Close();
					}
					result = true;
				}
				catch (Exception)
				{
					o_collRoot = null;
					result = false;
				}
			}
			return result;
		}

		public LightroomTagInfo CollectionRoot
		{
			get
			{
				if (this.collectionsRoot == null && !this.FetchCollectionRoot(out this.collectionsRoot))
				{
					return null;
				}
				return this.collectionsRoot;
			}
		}

		/// <summary>
		/// Built in memory without touching the database, and always succeeds. It creates a neutral
		/// root with a single quick-collection child, whose name comes from resources.
		/// </summary>
		private bool FetchLibraryRoot(out LightroomTagInfo o_taginfoRoot)
		{
			o_taginfoRoot = LightroomTagInfo.TagInfoFactory(this, TagType.Neutral);
			LightroomTagInfo lightroomTagInfo = LightroomTagInfo.TagInfoFactory(this, TagType.AgQuickCollectionTagKind);
			lightroomTagInfo.TagName = Resources.QuickCollection;
			o_taginfoRoot.AddToChildren(lightroomTagInfo);
			return true;
		}

		public LightroomTagInfo LibraryRoot
		{
			get
			{
				if (this.libraryRoot == null && !this.FetchLibraryRoot(out this.libraryRoot))
				{
					return null;
				}
				return this.libraryRoot;
			}
		}

		/// <summary>
		/// Follows SupportedCatalog, which reads Version, so the first reads may open the catalog.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return this.SupportedCatalog;
			}
		}

		/// <summary>
		/// For an unsupported catalog, the file name is wrapped in the UnsupportedFmt resource
		/// format. Because it checks Enabled, this can open the catalog.
		/// </summary>
		public string Name
		{
			get
			{
				string fileName = System.IO.Path.GetFileName(this.Path);
				string result;
				if (this.Enabled)
				{
					result = fileName;
				}
				else
				{
					result = string.Format(Resources.UnsupportedFmt, fileName);
				}
				return result;
			}
		}

		public string Description
		{
			get
			{
				return this.Name;
			}
		}

		public string Caption
		{
			get
			{
				return Resources.All;
			}
		}

		/// <summary>
		/// Opens a connection and delegates to the overload below. A Busy error returns true and
		/// treats the final path as its own original. A Locked error sets o_bWaitAndRetry and
		/// returns false. Any other error is logged and returns false.
		/// </summary>
		public bool FetchOriginalFilePath(string i_pathFinal, out string o_pathOriginal, out bool o_bWaitAndRetry)
		{
			o_bWaitAndRetry = false;
			o_pathOriginal = null;
			bool result;
			if (string.IsNullOrEmpty(this.path))
			{
				result = false;
			}
			else
			{
				bool found = false;
				string connectionString = string.Format("data source=\"{0}\";synchronous=Off;useutf16encoding=True;connection timeout=5;default timeout=5", this.Path);
				try
				{
					using (SQLiteConnection sqliteConnection = new SQLiteConnection(connectionString))
					{
						sqliteConnection.Open();
						found = this.FetchOriginalFilePath(i_pathFinal, sqliteConnection, out o_pathOriginal);
						sqliteConnection.Close();
					}
				}
				catch (SQLiteException ex)
				{
					if (ex.ResultCode == SQLiteErrorCode.Busy)
					{
						o_pathOriginal = i_pathFinal;
						result = true;
						return result;
					}
					if (ex.ResultCode == SQLiteErrorCode.Locked)
					{
						o_bWaitAndRetry = true;
					}
					else
					{
						LightroomLogExtension.Lightroom(Log.Helper).Error(ex.Message);
					}
				}
				catch (Exception ex2)
				{
					LightroomLogExtension.Lightroom(Log.Helper).Error(ex2.Message);
				}
				result = found;
			}
			return result;
		}

		/// <summary>
		/// o_pathOriginal starts as the input path. If the path is not in Adobe_imageFiles, the
		/// method returns false. If the image has no linked original, it returns true with the
		/// input path, so that file counts as its own original.
		/// </summary>
		public virtual bool FetchOriginalFilePath(string i_pathFinal, SQLiteConnection i_connection, out string o_pathOriginal)
		{
			o_pathOriginal = i_pathFinal;
			bool result;
			try
			{
				using (SQLiteCommand sqliteCommand = new SQLiteCommand("SELECT id_local FROM Adobe_imageFiles WHERE absolutePath=@absolutePath", i_connection))
				{
					sqliteCommand.Parameters.AddWithValue("@absolutePath", i_pathFinal);
					object fileId = sqliteCommand.ExecuteScalar();
					if (fileId == null || fileId is DBNull)
					{
						result = false;
						return result;
					}
				}
				object originalPathValue = null;
				// Follows the chain from the file to its image, then to the image's
				// originalRootEntity, then to that entity's root file, whose absolutePath is the
				// original.
				using (SQLiteCommand sqliteCommand2 = new SQLiteCommand("SELECT r0.absolutePath\r\nFROM Adobe_imageFiles AS i2\r\nJOIN Adobe_images AS f2 ON f2.id_local=i2.image\r\nJOIN Adobe_images AS d2 ON d2.id_local=f2.originalRootEntity\r\nJOIN Adobe_imageFiles AS r0 ON r0.id_local=d2.rootFile\r\nWHERE i2.absolutePath=@absolutePath", i_connection))
				{
					sqliteCommand2.Parameters.AddWithValue("@absolutePath", i_pathFinal);
					originalPathValue = sqliteCommand2.ExecuteScalar();
					if (originalPathValue == null || originalPathValue is DBNull)
					{
						result = true;
						return result;
					}
				}
				string originalPath = originalPathValue as string;
				if (originalPath == null)
				{
					result = false;
					return result;
				}
				o_pathOriginal = originalPath;
			}
			catch (SQLiteException ex) when (ex.ResultCode == SQLiteErrorCode.Busy || ex.ResultCode == SQLiteErrorCode.Locked)
			{
				throw;
			}
			catch
			{
				result = false;
				return result;
			}
			result = true;
			return result;
		}

		/// <summary>
		/// Cached by CollectionRoot; stays null until a fetch succeeds.
		/// </summary>
		private LightroomTagInfo collectionsRoot;

		private LightroomTagInfo libraryRoot;

		private LightroomTagInfo foldersRoot;

		/// <summary>
		/// Protected so subclasses build their own connections from the same catalog path.
		/// </summary>
		protected string path = string.Empty;

		private string caption = string.Empty;

		/// <summary>
		/// Unknown marks that the version has not yet been read successfully.
		/// </summary>
		private int m_iLightroomVersion = LightroomVersion.Unknown;
	}
}
