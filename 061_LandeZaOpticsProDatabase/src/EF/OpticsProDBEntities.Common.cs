/*
 * Extension methods for an Entity Framework ObjectContext. The two DeleteObjects overloads mark
 * every entity from a query or a sequence for deletion; the query overload runs its query and
 * hands the results to the sequence overload. Dump turns the pending changes in an
 * ObjectStateManager into text.
 */
namespace LandeZa.OpticsPro.Database.EF
{
	using System.Collections.Generic;
	using System.Data.Entity;
	using System.Data.Entity.Core.Objects;
	using System.Text;

	public static class EntityFrameworkExtensions
	{
		public static void DeleteObjects<T>(this ObjectContext context, ObjectQuery<T> query)
		{
			// AppendOnly leaves entities the context already tracks as they are and attaches the
			// others.
			var objectResults = query.Execute(System.Data.Entity.Core.Objects.MergeOption.AppendOnly);
			DeleteObjects(context, objectResults);
		}

		public static void DeleteObjects<T>(this ObjectContext context, IEnumerable<T> query)
		{
			// Every entity is read into a list before the first DeleteObject call changes the
			// context's state.
			var list = new List<T>(query);
			foreach (var entity in list)
			{
				context.DeleteObject(entity);
			}
		}

		/// <summary>
		/// One line per added, modified or deleted entry (state, entity type, key), for the log
		/// written before each save; unchanged entries are left out.
		/// </summary>
		public static string Dump(this ObjectStateManager stateManager)
		{
			var builder = new StringBuilder("ObjectStateManager entries:");
			foreach (var entry in stateManager.GetObjectStateEntries(EntityState.Added | EntityState.Modified | EntityState.Deleted))
			{
				builder.AppendLine();
				builder.Append(entry.State).Append(' ');
				builder.Append(entry.IsRelationship ? entry.EntitySet.Name : entry.Entity.GetType().Name);
				if (entry.EntityKey != null && !entry.EntityKey.IsTemporary)
				{
					foreach (var keyValue in entry.EntityKey.EntityKeyValues)
					{
						builder.Append(' ').Append(keyValue.Key).Append('=').Append(keyValue.Value);
					}
				}
			}
			return builder.ToString();
		}
	}
}
