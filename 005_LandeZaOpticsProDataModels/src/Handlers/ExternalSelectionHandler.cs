/*
 * Creates, looks up and deletes external selections kept as project lists in the shared DOPDB
 * entity context. Each access to that context takes a read or write lock from DOPDB.Instance, and
 * creation and deletion also save through the injected database service. Creation adds a new
 * record, fills it with items while reporting progress, and removes the record again if the run
 * did not end cleanly. Lookups parse a long id and return null when it cannot be parsed or nothing
 * matches, while deletion raises Deleted after saving.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.DataModels.Interfaces;
using LandeZa.OpticsPro.DopCommon.Progression;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Progression;
using PelveNex.Extensibility;
using PelveNex.Uri;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DataModels.Handlers
{
	/// <summary>
	/// Shared creation policy means MEF hands out one instance per container.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class ExternalSelectionHandler : IExternalSelectionHandler, ISharedModule
	{
		private readonly IDopDatabaseService databaseService;

		[ImportingConstructor]
		public ExternalSelectionHandler([NotNull] IDopDatabaseService databaseService)
		{
			this.databaseService = databaseService;
		}

		public event Action Deleted;

		public IExternalSelection CreateExternalSelection(
			[NotNull] string applicationName,
			string applicationFilePath,
			[NotNull] IEnumerable<IDopItem> items,
			[NotNull] IDopListDescription description,
			[NotNull] CancellableProgression progression)
		{
			if (applicationName == null)
			{
				throw new ArgumentNullException("applicationName");
			}
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}
			if (description == null)
			{
				throw new ArgumentNullException("description");
			}
			if (progression == null)
			{
				throw new ArgumentNullException("progression");
			}

			progression.Status = ProgressionStatus.Running;
			databaseService.SaveDatabase();

			DateTime utc = DateTime.UtcNow;

			// The id comes from the project list sequence kept by DopProjectListHandler, so
			// external selections draw ids from the same sequence as the other project lists.
			var eFDOPExternalSelection = new EFDOPExternalSelection
			{
				Id = DopProjectListHandler.ProjectListSequenceIdHelper.Value.GetNext(),
				Name = applicationName,
				CreationDate = utc,
				ModificationDate = utc,
				OutputSettings = string.Empty,
				Description = description,
				ApplicationPath = applicationFilePath
			};
			try
			{
				using (DOPDB.Instance.Lock(DbLockMode.Write))
				{
					DOPDB.EDMContext.Projects.AddObject(eFDOPExternalSelection);
				}
				// Progress advances once per source group, not per item: items from sources A, A
				// and B give two groups and raise Current by 2. After cancellation, each remaining
				// group breaks before adding anything but still bumps Current.
				foreach (IGrouping<IDopSource, IDopItem> current in items.GroupBy(x => x.Source).ToArray())
				{
					foreach (IDopItem item in current)
					{
						if (progression.Status == ProgressionStatus.Cancelled)
						{
							break;
						}
						((IEditableDopList)eFDOPExternalSelection).AddItem(item);
					}
					progression.Current++;
				}
				// The finally block still runs after this return and decides whether the new
				// record is kept and saved or deleted.
				return eFDOPExternalSelection;
			}
			catch
			{
				// The exception is swallowed. Error status makes the finally block delete the
				// record, and control reaches the final return.
				progression.Status = ProgressionStatus.Error;
			}
			finally
			{
				// Only a run still marked Running counts as success. Cancelled or Error removes
				// the record from the context without saving.
				if (progression.Status == ProgressionStatus.Running)
				{
					progression.Current = progression.Maximum;
					progression.Status = ProgressionStatus.Finished;
					databaseService.SaveDatabase();
				}
				else
				{
					using (DOPDB.Instance.Lock(DbLockMode.Write))
					{
						DOPDB.EDMContext.Projects.DeleteObject(eFDOPExternalSelection);
					}
				}
			}
			return eFDOPExternalSelection;
		}

		public IEnumerable<IExternalSelection> GetAllExternalSelections([NotNull] IDopListDescriptionFactory dopListDescriptionFactory)
		{
			if (dopListDescriptionFactory == null)
			{
				throw new ArgumentNullException("dopListDescriptionFactory");
			}
			IEnumerable<IExternalSelection> result;
			// Reads under the database lock, like the other lookups.
			using (DOPDB.Instance.Lock(DbLockMode.Read))
			{
				// Results are materialized under the read lock, and each entity gets its
				// description from the factory before it is returned.
				List<EFDOPExternalSelection> selections = DOPDB.EDMContext.Projects.OfType<EFDOPExternalSelection>().ToList();
				selections.ForEach(delegate(EFDOPExternalSelection x)
				{
					x.Description = dopListDescriptionFactory.Create(x);
				});
				result = selections;
			}
			return result;
		}

		public IExternalSelection GetExternalSelectionByUri([NotNull] IDopUri uri)
		{
			if (uri == null)
			{
				throw new ArgumentNullException("uri");
			}
			IExternalSelection result;
			using (DOPDB.Instance.Lock(DbLockMode.Read))
			{
				// -1 stands for a missing or non-numeric Id query value.
				long projectId = ExternalSelectionHandler.GetSelectionIdFromUri(uri);
				if (projectId != -1L)
				{
					// This matches any project list with the id and then casts it. A list of
					// another type yields null, and more than one match throws.
					result = (DOPDB.EDMContext.Projects.Where((EFDOPProjectList projectList) => projectList.Id.Equals(projectId)).SingleOrDefault<EFDOPProjectList>() as EFDOPExternalSelection);
				}
				else
				{
					result = null;
				}
			}
			return result;
		}

		public IExternalSelection GetExternalSelectionById(string id)
		{
			IExternalSelection result = null;
			using (DOPDB.Instance.Lock(DbLockMode.Read))
			{
				long idLong;
				// A null or non-numeric id fails TryParse and leaves the result null.
				if (long.TryParse(id, out idLong))
				{
                    result = DOPDB.EDMContext.Projects.OfType<EFDOPExternalSelection>().SingleOrDefault(x => x.Id == idLong);
				}
			}
			return result;
		}

		public void Delete(IExternalSelection externalSelection)
		{
			// Only entity-backed selections can be removed from the context.
			EFDOPProjectList eFDOPProjectList = externalSelection as EFDOPProjectList;
			if (eFDOPProjectList == null)
			{
				throw new ArgumentException("externalSelection must be EFDOPProjectList type");
			}
			using (DOPDB.Instance.Lock(DbLockMode.Write))
			{
				DOPDB.EDMContext.Projects.DeleteObject(eFDOPProjectList);
				databaseService.SaveDatabase();
			}
			// The event is raised after the save and after the write lock is released.
			RaiseDeleted();
		}

		private void RaiseDeleted()
		{
			// Copying the handler to a local keeps an unsubscribe between the check and the call
			// from causing a null invocation.
			Action deleted = Deleted;
			if (deleted != null)
			{
				deleted();
			}
		}

		private static long GetSelectionIdFromUri(IDopUri uri)
		{
			long result;
			// For example, a query value "42" yields 42, while a null uri or a value "abc" falls
			// through to -1.
			if (uri != null && long.TryParse(uri.GetQueryValue("Id"), out result))
			{
				return result;
			}
			return -1L;
		}
	}
}
