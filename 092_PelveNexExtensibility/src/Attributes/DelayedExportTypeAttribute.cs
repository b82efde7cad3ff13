namespace PelveNex.Extensibility.Attributes
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Reflection;

    using PostSharp.Aspects;
    using PostSharp.Extensibility;
    using PostSharp.Reflection;

    /// <summary>
    /// Delays the export of a type
    /// </summary>
    /// <remarks>
    /// Adding an export attribute to a class immediately registers the assembly containing it for expstion.
    /// Manually registering the class substitutes the export. Registering assemblies with delayed exports
    /// introduces a solution where the detection of the exported types are done manually just once and since 
    /// the assembly has no export attribute, subsequent registerings do not issue detection.
    /// <para>In order to inject the <see cref="ExportAttribute"/> at compile time <see cref="IAspectProvider"/></para>
    /// </remarks>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true, Inherited = false)]
    [MulticastAttributeUsage(MulticastTargets.Class, Inheritance = MulticastInheritance.Strict)]
    public class DelayedExportTypeAttribute : TypeLevelAspect, IAspectProvider
    {
        private DelayedExportTypeAttribute()
        {
        }

        public DelayedExportTypeAttribute(Type contractType)
        {
            ContractType = contractType;
        }

        public Type ContractType { get; private set; }

        /// <summary>
        /// Determines whether the export attribute should be added
        /// </summary>
        /// <param name="type">type under investigation</param>
        /// <returns><c>true</c> if no other export attribute exists, otherwise <c>false</c></returns>
        public override bool CompileTimeValidate(Type type)
        {
            // Interfaces and abstract classes cannot be instantiated as parts, so they get no
            // export.
            if (!type.IsClass || type.IsAbstract)
            {
                return false;
            }

            // Inherited attributes count too, so an existing export for the same contract is never
            // doubled.
            foreach (var attribute in type.GetCustomAttributes(inherit: true))
            {
                if ((attribute as ExportAttribute) != null && (attribute as ExportAttribute).ContractType == ContractType)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds an <see cref="ExportAttribute"/> to the given type
        /// </summary>
        /// <param name="targetElement">type to add the attribute to</param>
        /// <returns>a single aspect instance with the <see cref="ExportAttribute"/> attached</returns>
        public IEnumerable<AspectInstance> ProvideAspects(object targetElement)
        {
            // We can provide an export to any type
            var type = (Type)targetElement;

            // The ExportAttribute is added at build time with ContractType as its contract type.
            var customAttributeAspect = new CustomAttributeIntroductionAspect(
                new ObjectConstruction(typeof(ExportAttribute).GetConstructor(new[] { typeof(Type) }), this.ContractType));

            yield return new AspectInstance(type, customAttributeAspect);
        }
    }
}
