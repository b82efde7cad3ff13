namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Plugin
{
    using LandeZa.OpticsPro.DopCommon;
    using LandeZa.OpticsPro.Interfaces;
    using PostSharp.Patterns.Contracts;

    /// <summary>
    /// Use for creating description associated to external selections
    /// </summary>
    public class ExternalSelectionDescriptionFactory : IDopListDescriptionFactory
    {
        /// <summary>
        /// Creates the description for the specified dopList.
        /// </summary>
        /// <param name="dopList">The dopList.</param>
        /// <returns>The create result</returns>
        public IDopListDescription Create([NotNull] IDopList dopList)
        {
            // Lists that are not an IExternalSelection, or that have an empty ApplicationPath, get
            // a description without an application and so show the fallback icon.
            var externalSelection = dopList as IExternalSelection;

            return new ExternalSelectionsListDescription(
                externalSelection != null && !string.IsNullOrEmpty(externalSelection.ApplicationPath)
                        ? new Application(externalSelection.ApplicationPath)
                        : null);
        }
    }
}
