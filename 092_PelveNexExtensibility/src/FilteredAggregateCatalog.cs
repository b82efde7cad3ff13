/*
 * Filters part definitions as they are added to a MEF aggregate catalog, letting through only the
 * first definition for each distinct ToString() text. OnChanging records accepted definitions in
 * two sets, GetExports returns only exports whose part was recorded, and Clear empties the child
 * catalogs and both sets together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;

namespace PelveNex.Extensibility
{
    /// <summary>
    /// An aggregate catalog that doesn't allow exports with same name.
    /// </summary>
    internal class FilteredAggregateCatalog : AggregateCatalog
    {
        /// <summary>
        /// Keyed by ToString(), so two different definitions with identical text count as
        /// duplicates, and the later one is dropped.
        /// </summary>
        private HashSet<string> registeredExportNames = new HashSet<string>();
        private HashSet<ComposablePartDefinition> registeredExportDefinitions = new HashSet<ComposablePartDefinition>();
        
        //Needed because OnChanged is sealed, and we cannot override OnComposablePartCatalogChanged.
        internal FilteredAggregateCatalog()
        {
            this.Changing += (object sender, ComposablePartCatalogChangeEventArgs e) => { };
        }

        protected override void OnChanging(ComposablePartCatalogChangeEventArgs e)
        {
            List<ComposablePartDefinition> realAddedDefinitions = new List<ComposablePartDefinition>();

            foreach (ComposablePartDefinition partDefinition in e.AddedDefinitions)
            {
                if (!registeredExportNames.Contains(partDefinition.ToString()))
                {
                    registeredExportNames.Add(partDefinition.ToString());
                    registeredExportDefinitions.Add(partDefinition);
                    realAddedDefinitions.Add(partDefinition);
                }
            }

            // Removed definitions pass through unchanged and stay in both sets, so a later
            // definition with the same text is still filtered out.
            base.OnChanging(new ComposablePartCatalogChangeEventArgs(realAddedDefinitions, e.RemovedDefinitions, e.AtomicComposition));
        }

        public override IEnumerable<Tuple<ComposablePartDefinition, ExportDefinition>> GetExports(ImportDefinition definition)
        {
            IEnumerable<Tuple<ComposablePartDefinition, ExportDefinition>> parts = base.GetExports(definition);
            // Child catalogs still report every part, duplicates included; this keeps only parts
            // accepted in OnChanging.
            return parts.Where(exportInfo => registeredExportDefinitions.Contains(exportInfo.Item1));
        }

        public void Clear()
        {
            this.Catalogs.Clear();
            registeredExportNames.Clear();
            registeredExportDefinitions.Clear();
        }
    }
}
