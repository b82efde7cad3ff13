namespace PelveNex.Extensibility.Attributes
{
    using System;

    /// <summary>
    /// Caches the <see cref="Type"/>s of <see cref="IExtension"/> in an assembly
    /// </summary>
    /// <remarks>
    /// This attribute is specificaly designed for assemblies that can not simply be registered using an
    /// <see cref="System.ComponentModel.Composition.Hosting.AssemblyCatalog"/>.
    /// <para>Rather than issuing a surch for all <see cref="IExtension"/>s within the assembly
    /// they are loaded from this attribute.</para>
    /// </remarks>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = true)]
    public class ExportedModulesCacheAttribute : Attribute
    {
        /// <exception cref="ArgumentNullException">if <paramref name="exportedTypes"/> is <c>null</c></exception>
        /// <exception cref="ArgumentException">if <paramref name="typeCount"/> does not match <paramref name="exportedTypes"/></exception>
        public ExportedModulesCacheAttribute(int typeCount, Type[] exportedTypes)
        {
            if (exportedTypes == null)
            {
                throw new ArgumentNullException("exportedTypes");
            }

            // The count is a consistency check on the array written at build time; a mismatch
            // fails when the attribute is read.
            if (exportedTypes.Length != typeCount)
            {
                throw new ArgumentException("typeCount does not match number of specified types");
            }

            this.ExportedTypeCount = typeCount;
            this.ExportedTypes = exportedTypes;
        }

        public Type[] ExportedTypes { get; private set; }

        public int ExportedTypeCount { get; private set; }
    }
}
