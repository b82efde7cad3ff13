/*
 * Builds a MEF catalog for one assembly and prefers the type list stored in its
 * ExportedModulesCacheAttribute over a full AssemblyCatalog scan. Either way the result is wrapped
 * in a DelayedExportCatalog together with the assembly's loadable types. Parts forwards to that
 * wrapped catalog. The path constructor first resolves the file to an Assembly.
 */
namespace PelveNex.Extensibility.Catalog
{
    using System;
    using System.ComponentModel.Composition.Hosting;
    using System.ComponentModel.Composition.Primitives;
    using System.Linq;
    using System.Reflection;

    using PelveNex.Extensibility.Attributes;

    internal class CachedCatalog : ComposablePartCatalog
    {
        private readonly ComposablePartCatalog catalog;

        public CachedCatalog(Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            // A TypeCatalog over the cached types is used when exactly one cache attribute exists.
            // Otherwise the whole assembly is scanned.
            if (!this.TryCreateCatalogFromCache(assembly, out this.catalog))
            {
                this.catalog = new AssemblyCatalog(assembly);
            }

            // This wrap runs after either branch, so cached and scanned assemblies both pass
            // through DelayedExportCatalog.
            this.catalog = new DelayedExportCatalog(this.catalog, DelayedExportCatalog.GetLoadableTypes(assembly));
        }

        public CachedCatalog(string assemblyPath)
            : this(LoadAssembly(assemblyPath))
        {
        }

        public override IQueryable<ComposablePartDefinition> Parts
        {
            get
            {
                return this.catalog.Parts;
            }
        }

        private static Assembly LoadAssembly(string codeBase)
        {
            if (string.IsNullOrEmpty(codeBase))
            {
                throw new ArgumentNullException("codeBase");
            }

            AssemblyName assemblyName;
            // GetAssemblyName reads the identity from the file. If it throws ArgumentException,
            // the fallback name carries only the code base, so Assembly.Load resolves the assembly
            // by location.
            try
            {
                assemblyName = AssemblyName.GetAssemblyName(codeBase);
            }
            catch (ArgumentException)
            {
                assemblyName = new AssemblyName { CodeBase = codeBase };
            }

            return Assembly.Load(assemblyName);
        }

        private static bool TryExtractCacheAttribute(Assembly assembly, out ExportedModulesCacheAttribute cacheAttribute)
        {
            cacheAttribute = null;

            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            var customAttributes = assembly.GetCustomAttributes(typeof(ExportedModulesCacheAttribute), inherit: false);
            // Zero matching attributes means there is no cache, and the caller falls back to
            // scanning.
            if (customAttributes.Length == 1)
            {
                cacheAttribute = customAttributes[0] as ExportedModulesCacheAttribute;
                return true;
            }

            return false;
        }

        private bool TryCreateCatalogFromCache(Assembly assembly, out ComposablePartCatalog typeCatalog)
        {
            typeCatalog = null;

            ExportedModulesCacheAttribute cache;
            if (TryExtractCacheAttribute(assembly, out cache))
            {
                typeCatalog = new TypeCatalog(cache.ExportedTypes);
                return true;
            }

            return false;
        }
    }
}
