using System.Collections;

namespace PelveNex.Extensibility.Attributes
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using PostSharp.Aspects;
    using PostSharp.Extensibility;
    using PostSharp.Reflection;

    /// <summary>
    /// Caches the exported types within an assembly
    /// </summary>
    /// <remarks>
    /// The purpose of this attribute, is to improve the application's bootstrapping performance.
    /// <para>During startup, the application has to discover all managed extensions. This can be a slow operation
    /// since it involves scanning all DLLs in given directories. Although it is not slow per se, 
    /// it drastically slows down the whole bootsrapping.</para>
    /// <para>The solution is to extract all exported types in an assembly during compile time
    /// and regsiter them later using the <see cref="System.ComponentModel.Composition.Hosting.TypeCatalog"/>.</para>
    /// <para>Exported types are stored in an <see cref="ExportedModulesCacheAttribute"/>.</para>
    /// </remarks>
    public class CacheAssemblyExtensionAttribute : AssemblyLevelAspect, IAspectProvider
    {
        /// <summary>
        /// Adds the <see cref="ExportedModulesCacheAttribute"/> to an assembly during compile time
        /// </summary>
        /// <param name="targetElement">current assembly</param>
        /// <returns>a single aspect instance whith the <see cref="ExportedModulesCacheAttribute"/> attached</returns>
        public IEnumerable<AspectInstance> ProvideAspects(object targetElement)
        {
            // Runs at build time. The exported types are stored in the assembly as an
            // ExportedModulesCacheAttribute, which CachedCatalog reads at startup.
            var assembly = (Assembly)targetElement;
            var exportedTypes = GetExtensionTypes(assembly).ToArray();

            yield return new AspectInstance(
                assembly,
                new CustomAttributeIntroductionAspect(
                    new ObjectConstruction(
                        typeof(ExportedModulesCacheAttribute).GetConstructor(new[] { typeof(int), typeof(Type[]) }),
                        exportedTypes.Length,
                        exportedTypes)));
        }

        internal IEnumerable<Type> GetExtensionTypes(Assembly assembly)
        {
            try
            {
                // try to load all exported types in assembly
                return from type in assembly.GetTypes()
                       where IsExportedModule(type)
                       select type;
            }
            catch (ReflectionTypeLoadException ex)
            {
                // if loading fails retrieve all successfully loaded exported types
                return GetExtensionTypesAfterException(ex, PostSharpEnvironment.Current);
            }
        }

        internal IEnumerable<Type> GetExtensionTypesAfterException(ReflectionTypeLoadException ex, IPostSharpEnvironment postSharpEnvironment)
        {
            // IgnoredAssemblies is a comma-separated build property; dependencies named there are
            // allowed to be missing at build time.
            var ignoredAssemblies = this.GetIgnoredAssemblies(postSharpEnvironment);

            var fileNames = from exception in ex.LoaderExceptions.OfType<FileLoadException>()
                            select exception.FileName;

            var fileNotFoundNames = from exception in ex.LoaderExceptions.OfType<FileNotFoundException>()
                                   select exception.FileName;

            // Collection of all failed assemblies' names
            var failedAssemblyNames = fileNames.Union(fileNotFoundNames).Select(x => new AssemblyName(x).Name);

            var ignoredFailedAssemblyNames = failedAssemblyNames.Intersect(ignoredAssemblies, StringComparer.InvariantCultureIgnoreCase);
            
            // Partly loaded types are kept only if every failed dependency is in the
            // ignored list. Otherwise the load error is raised and the build fails.
            if (ignoredFailedAssemblyNames.Any() &&
                !failedAssemblyNames.Except(ignoredAssemblies, StringComparer.InvariantCultureIgnoreCase).Any())
            {
                // ex.Types holds null for types that failed to load; IsExportedModule rejects
                // nulls.
                return from type in ex.Types
                       where IsExportedModule(type)
                       select type;
            }

            throw new InvalidOperationException("Exported types could not be cached because dependencies of the assembly failed to load.", ex);
        }

        private IEnumerable<string> GetIgnoredAssemblies(IPostSharpEnvironment postSharpEnvironment)
        {
            return postSharpEnvironment.CurrentProject.EvaluateExpression("{$IgnoredAssemblies}").Split(',').ToArray();
        }

        /// <summary>
        /// Only concrete, non-generic classes implementing IExtension can be listed and later built
        /// by TypeCatalog.
        /// </summary>
        private bool IsExportedModule(Type type)
        {
            return
                    type != null &&
                    type.IsClass &&
                    !type.IsGenericType &&
                    !type.IsAbstract &&
                    type.GetInterfaces().Contains(typeof(IExtension));
        }
    }
}
