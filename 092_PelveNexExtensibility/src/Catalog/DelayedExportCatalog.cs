/*
 * Wraps a MEF catalog so that types inheriting DelayedExportTypeAttribute get their contracts
 * exported at run time. The constructor takes the inner catalog's parts, adds a part definition
 * for each given type the catalog lacked that has such contracts, then passes every part through
 * AddDelayedExports, which rebuilds any part with delayed contracts to carry one extra export per
 * contract. GetLoadableTypes can supply the type list from an assembly.
 */
namespace PelveNex.Extensibility.Catalog
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.ComponentModel.Composition.Primitives;
    using System.ComponentModel.Composition.ReflectionModel;
    using System.Linq;
    using System.Reflection;

    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Adds at run time the exports that <see cref="DelayedExportTypeAttribute"/> would weave at
    /// build time: each concrete class under a type carrying the attribute is exported with its
    /// contract, whether the inner catalog found the class or not.
    /// </summary>
    internal class DelayedExportCatalog : ComposablePartCatalog
    {
        private readonly IQueryable<ComposablePartDefinition> parts;

        public DelayedExportCatalog(ComposablePartCatalog catalog, IEnumerable<Type> types)
        {
            // Materialized once so the inner catalog's parts are enumerated a single time.
            var definitions = catalog.Parts.ToList();
            var knownTypes = new HashSet<Type>(definitions.Select(d => ReflectionModelServices.GetPartType(d).Value));
            // Null types and types without a validated delayed contract are skipped, and a type
            // already in the catalog is not defined twice.
            var added = types.Where(t => t != null && !knownTypes.Contains(t) && GetDelayedContracts(t).Any())
                             .Select(t => AttributedModelServices.CreatePartDefinition(t, null));
            // Built once here: Parts returns this list, so later changes to the inner catalog are
            // not seen.
            this.parts = definitions.Concat(added).Select(AddDelayedExports).ToList().AsQueryable();
        }

        public override IQueryable<ComposablePartDefinition> Parts
        {
            get { return this.parts; }
        }

        internal static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Keeps the types that did load when some types of the assembly fail.
                return ex.Types.Where(t => t != null);
            }
        }

        private static IEnumerable<Type> GetDelayedContracts(Type type)
        {
            // All interfaces, including inherited ones, are read, but only the direct base class;
            // an attribute on a grandparent class is not found.
            var carriers = type.GetInterfaces().Concat(type.BaseType == null ? new Type[0] : new[] { type.BaseType });
            return carriers.SelectMany(c => c.GetCustomAttributes(typeof(DelayedExportTypeAttribute), false))
                           .Cast<DelayedExportTypeAttribute>()
                           .Where(a => a.CompileTimeValidate(type))
                           .Select(a => a.ContractType)
                           .Distinct();
        }

        private static ComposablePartDefinition AddDelayedExports(ComposablePartDefinition definition)
        {
            var partType = ReflectionModelServices.GetPartType(definition);
            var contracts = GetDelayedContracts(partType.Value).ToList();
            if (contracts.Count == 0)
            {
                // A part without delayed contracts keeps its original definition object.
                return definition;
            }

            // The new exports are added to the existing ones; for example two contracts on one
            // class give two more exports, each with the contract's type identity so imports by
            // type match.
            var exports = definition.ExportDefinitions.Concat(contracts.Select(contract =>
                ReflectionModelServices.CreateExportDefinition(
                    new LazyMemberInfo(partType.Value),
                    AttributedModelServices.GetContractName(contract),
                    new Lazy<IDictionary<string, object>>(() => new Dictionary<string, object>
                    {
                        { CompositionConstants.ExportTypeIdentityMetadataName, AttributedModelServices.GetTypeIdentity(contract) }
                    }),
                    null))).ToList();

            // The rebuilt part keeps the original imports, metadata and disposal flag.
            return ReflectionModelServices.CreatePartDefinition(
                partType,
                ReflectionModelServices.IsDisposalRequired(definition),
                new Lazy<IEnumerable<ImportDefinition>>(() => definition.ImportDefinitions),
                new Lazy<IEnumerable<ExportDefinition>>(() => exports),
                new Lazy<IDictionary<string, object>>(() => definition.Metadata),
                null);
        }
    }
}
