namespace LandeZa.OpticsPro.Database.EF
{
	using System.Collections.Generic;
	using System.Data.Entity.Core.Objects;

	public static class EntityFrameworkExtensions
	{
		public static void DeleteObjects<T>(this ObjectContext context, ObjectQuery<T> query)
		{
			// AppendOnly attaches results to the context; already-tracked rows keep their current
			// values.
			var objectResults = query.Execute(System.Data.Entity.Core.Objects.MergeOption.AppendOnly);
			DeleteObjects(context, objectResults);
		}

		public static void DeleteObjects<T>(this ObjectContext context, IEnumerable<T> query)
		{
			// Read all results before marking any deleted.
			var list = new List<T>(query);
			foreach (var entity in list)
			{
				context.DeleteObject(entity);
			}
		}
	}
}
