using LandeZa.OpticsPro.Database.EF;
using PostSharp.Reflection;
using Solvanex.Analytics.Attributes;

namespace PostSharp.ImplementationDetails_72b02ac8
{
    /// <summary>
    /// The analytics aspects of EFDOPProjectList, built once for the type: each project list binds
    /// its own copies of them (EFDOPProjectList.InitializeAspectInstances). The list is an analytics
    /// object whose payload holds its kind and its current number of items.
    /// </summary>
    internal static class ProjectListAnalytics
    {
        internal const string ListTypeKey = "ListType";
        internal const string ItemsCountKey = "ItemsCount";

        private static readonly object Locker = new object();

        internal static AnalyticsObjectAttribute ProjectListObject { get; private set; }

        /// <summary>
        /// Reads EFDOPProjectList.ItemsCount of the bound list each time the payload is read.
        /// </summary>
        internal static AnalyticsDynamicPayloadValueAttribute ItemsCountDynamicValue { get; private set; }

        internal static AnalyticsPayloadAttribute ProjectListPayload { get; private set; }

        /// <summary>
        /// Runs from EFDOPProjectList's static constructor; a second call keeps the first aspects.
        /// </summary>
        internal static void Initialize()
        {
            lock (Locker)
            {
                if (ProjectListObject != null)
                {
                    return;
                }

                var itemsCount = new AnalyticsDynamicPayloadValueAttribute(ItemsCountKey, null, null, null);
                itemsCount.RuntimeInitialize(new LocationInfo(typeof(EFDOPProjectList).GetProperty("ItemsCount")));

                ItemsCountDynamicValue = itemsCount;
                ProjectListPayload = new AnalyticsPayloadAttribute(ListTypeKey, "Project");
                ProjectListObject = new AnalyticsObjectAttribute();
            }
        }
    }
}
