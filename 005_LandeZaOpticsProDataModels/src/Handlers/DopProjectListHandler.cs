/*
 * Manages project lists in the shared entity context. It creates lists with unique names, deletes
 * and renames them, looks them up by name or by the Id query value of a URI, and repairs input
 * item paths after a volume is found again under another name. Create and delete add or remove
 * objects under the DOPDB write lock and then save, and the name and URI lookups take the read
 * lock. GetAllProjectLists and FixItemPaths query the context without a lock. New list ids come
 * from a lazily built sequence helper for "Projects".
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Image;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Processing;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using PelveNex.Threading;
using PelveNex.Uri;

#endregion

namespace LandeZa.OpticsPro.DataModels.Handlers
{
    
    public static class DopProjectListHandler
    {
        /// <summary>
        /// Built on first access, which happens when CreateProject asks for the next id.
        /// </summary>
        public static readonly Lazy<DbSequenceIdHelper> ProjectListSequenceIdHelper = new Lazy<DbSequenceIdHelper>(() => new DbSequenceIdHelper("Projects"));
        #region Static fields

        private static readonly IDopDatabaseService DatabaseService = Services.Helper.ServiceLocator().GetService<IDopDatabaseService>();

        private static readonly IDopInputItemHandler DopInputItemHandler =
            Services.Helper.ServiceLocator().GetModule<IDopInputItemHandler>();

        #endregion

        #region Methods

        /// <summary>
        ///     Create Project
        /// </summary>
        /// <param name="name">Name of the project</param>
        /// <param name="description">Project list description</param>
        /// <returns>The created ProjectList in DOPDB</returns>
        public static IEditableDopList CreateProject(string name, IDopListDescription description)
        {
            // Pending context changes are saved before the name check and insert.
            DatabaseService.SaveDatabase();

            int suffixNumber = 0;
            string projectName = CleanupProjectName(name);
            // The name is found by probing: if "Trip" and "Trip (1)" already exist, the loop
            // settles on "Trip (2)". The cleaned base name is used each time, so "Trip/" probes
            // the same series.
            while (GetProjectByName(projectName) != null)
            {
                ++suffixNumber;
                projectName = string.Format("{0} ({1})", CleanupProjectName(name), suffixNumber);
            }

            // The id is taken before the write lock is acquired.
            EFDOPProjectList list = new EFDOPProjectList
                                    {
                                        Id = ProjectListSequenceIdHelper.Value.GetNext(),
                                        Name = projectName,
                                        CreationDate = DateTime.UtcNow,
                                        ModificationDate = DateTime.UtcNow,
                                        OutputSettings = string.Empty,
                                        Description = description
                                    };
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                DOPDB.EDMContext.Projects.AddObject(list);
                DatabaseService.SaveDatabase();
            }

            return list;
        }

        public static void DeleteProject(IDopList dopList)
        {
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                DOPDB.EDMContext.Projects.DeleteObject(dopList as EFDOPProjectList);
                DatabaseService.SaveDatabase();
            }
        }

        public static IEnumerable<IDopList> GetAllProjectLists(IDopListDescription description)
        {
            // All projects are loaded into memory. Only exact EFDOPProjectList instances are kept,
            // so derived types are excluded, and each one returned has the given description
            // assigned.
            var dopProjectLists = DOPDB.EDMContext.Projects.ToList().Where(x => x.GetType() == typeof (EFDOPProjectList)).ToList();
            dopProjectLists.ForEach(e=>e.Description = description);
            return dopProjectLists;
        }

        public static IDopList GetProjectByName(string name)
        {
            using (DOPDB.Instance.Lock(DbLockMode.Read))
            {
                // The match ignores case. SingleOrDefault throws if more than one project matches,
                // and a null name throws.
                return DOPDB.EDMContext.Projects.SingleOrDefault(x => x.Name.ToUpper().Equals(name.ToUpper(), StringComparison.OrdinalIgnoreCase));
            }
        }

        public static IDopList GetProjectByUri(IDopUri dopUri)
        {
            using (DOPDB.Instance.Lock(DbLockMode.Read))
            {
                long projectId = GetProjectIdFromUri(dopUri);
                // -1 from GetProjectIdFromUri means no usable id, so null is returned without a
                // query.
                return projectId == -1 ? null : DOPDB.EDMContext.Projects.Where(projectList => projectList.Id.Equals(projectId)).SingleOrDefault();
            }
        }

        public static long GetProjectIdFromUri(IDopUri uri)
        {
            long id;
            // A null URI or an Id value that is missing or not numeric gives -1.
            return uri != null && long.TryParse(uri.GetQueryValue("Id"), out id) ? id : -1;
        }

        public static IDopList RenameProject(IDopList dopList, string name)
        {
            name = CleanupProjectName(name);

            EFDOPProjectList list = dopList as EFDOPProjectList;
            if (list == null)
            {
                throw new ArgumentException();
            }

            // This comparison is case-sensitive, so a case-only rename continues. The name lookup
            // below then finds the same list and allows it.
            if (string.Compare(list.Name, name) == 0)
            {
                return list;
            }

            // check if is already a project with this name
            IDopList existingProject = GetProjectByName(name);
            // The check compares references, so only a different list with the same name counts as
            // a duplicate.
            if (existingProject != null && existingProject != list)
            {
                throw new DuplicateNameException("Project Name: " + name + " already exists in DB.");
            }

            try
            {
                // Rename and the save that follows run without taking the write lock.
                list.Rename(name);

                // save all db to null composite id to generate it
                // list duplication causes constraint exception due to null composite id update
                DatabaseService.SaveDatabase();

                return list;
            }
            catch (Exception ex)
            {
                // The failure is logged with the requested name and rethrown unchanged.
                Log.Helper.DataModels().Error(ex,
                    () => string.Format("RenameProject threw an exception (Name = {0})", name));
                throw;
            }
        }

        public static void FixItemPaths(EFDOPVolume volume)
        {
            IDopVolumeService volumeHandler = Services.Helper.ServiceLocator().GetService<IDopVolumeService>();

            // Only project items whose item is an EFDOPInputItem are visited.
            var items = DOPDB.EDMContext.ProjectsItems.Where(it => it.Item is EFDOPInputItem);
            foreach (var itemToFix in items)
            {
                // Keep items with "CannotBeFound" Reason as well as a Folder path starting with the volume name
                if (((itemToFix.Item as EFDOPInputItem).CannotProcessReason & CannotProcessReason.FileNotFound) != CannotProcessReason.FileNotFound ||
                    !((EFDOPFileSource)itemToFix.Item.Source).FullPath.StartsWith(volume.Name))
                {
                    // An item is skipped unless its FileNotFound flag is set and its full path
                    // begins with the volume's current name.
                    continue;
                }

                IList<string> foundVolumes;
                var itemPath = ((EFDOPFileSource)itemToFix.Item.Source).FullPath;
                // Candidate volume names are looked up by the volume's UniqueId. Replace
                // substitutes every occurrence of the volume name in the path.
                if (volumeHandler.VolumeCacheForOldIds.TryGetValue(volume.UniqueId, out foundVolumes))
                {
                    // Candidates are tried only when more than one is listed. The first one that
                    // gives an existing file is applied, and the rest are not tried.
                    if (foundVolumes.Count > 1) // If no more volumes have been found, stop here
                    {
                        foreach (var foundVolume in foundVolumes)
                        {
                            var possiblePath = itemPath.Replace(volume.Name, foundVolume);
                            if (File.Exists(possiblePath))
                            {
                                DopInputItemHandler.FixItemPath(itemToFix.Item as EFDOPInputItem, possiblePath);
                                break; // Exit the loop once you found and fixed the path
                            }
                        }
                    }
                }
            }
        }

        

        /// <summary>
        /// Removes every slash and trims surrounding whitespace, so " a/b " becomes "ab". A null
        /// name throws.
        /// </summary>
        private static string CleanupProjectName(string projectName)
        {
            return projectName.Replace("/", string.Empty).Trim();
        }

        #endregion
    }
}
