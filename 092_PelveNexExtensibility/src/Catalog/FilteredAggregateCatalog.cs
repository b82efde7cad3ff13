/*
 * An aggregate catalog that accepts a part only the first time its ToString text appears.
 * OnChanging records each new definition in two sets, and GetExports returns only exports whose
 * part definition is in the recorded set. Clear resets the catalogs and both sets together.
 */
namespace PelveNex.Extensibility.Catalog
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition.Hosting;
    using System.ComponentModel.Composition.Primitives;
    using System.Linq;

    internal class FilteredAggregateCatalog : AggregateCatalog
    {
        private readonly HashSet<string> registeredExportNames = new HashSet<string>();
        private readonly HashSet<ComposablePartDefinition> registeredExportDefinitions = new HashSet<ComposablePartDefinition>();

        internal FilteredAggregateCatalog()
        {
            this.Changing += (s, e) => { };
        }

        public override IEnumerable<Tuple<ComposablePartDefinition, ExportDefinition>> GetExports(ImportDefinition definition)
        {
            return base.GetExports(definition).Where(
                exportInfo => this.registeredExportDefinitions.Contains(exportInfo.Item1));
        }

        public void Clear()
        {
            this.Catalogs.Clear();
            this.registeredExportNames.Clear();
            this.registeredExportDefinitions.Clear();
        }

        protected override void OnChanging(ComposablePartCatalogChangeEventArgs e)
        {
            IList<ComposablePartDefinition> addedDefinitions = new List<ComposablePartDefinition>();

            // Handle new part definitions, parts that already exist are skipped
            foreach (var newDefinition in e.AddedDefinitions)
            {
                // Two definitions with equal ToString text count as one. The later one is not
                // recorded, so GetExports hides its exports even though its catalog still holds
                // it.
                if (!this.registeredExportNames.Contains(newDefinition.ToString()))
                {
                    this.registeredExportNames.Add(newDefinition.ToString());
                    this.registeredExportDefinitions.Add(newDefinition);
                    addedDefinitions.Add(newDefinition);
                }
            }

            // Removed definitions pass through unchanged, while listeners see only the filtered
            // additions.
            base.OnChanging(new ComposablePartCatalogChangeEventArgs(addedDefinitions, e.RemovedDefinitions, e.AtomicComposition));
        }
    }
}
