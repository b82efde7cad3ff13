/*
 * Uses PostSharp at compile time to attach a MEF PartCreationPolicyAttribute, carrying the chosen
 * CreationPolicy, to classes. The aspect multicasts to classes with strict inheritance, so it also
 * reaches derived classes. ProvideAspects then runs once per target type and introduces the policy
 * attribute only on concrete classes.
 */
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
    /// Specifies the cardinality of the exported type
    /// </summary>
    /// <seealso cref="CreationPolicy"/>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    [MulticastAttributeUsage(MulticastTargets.Class, Inheritance = MulticastInheritance.Strict)]
    public sealed class InjectExtensionCardinalityAttribute : TypeLevelAspect, IAspectProvider
    {
        private readonly CreationPolicy policy;

        public InjectExtensionCardinalityAttribute(CreationPolicy policy)
        {
            this.policy = policy;
        }

        /// <summary>
        /// Leaves policy at the enum's default value, so an instance built this way introduces that
        /// default policy.
        /// </summary>
        private InjectExtensionCardinalityAttribute()
        {
            // Empty.
        }

        public IEnumerable<AspectInstance> ProvideAspects(object targetElement)
        {
            // We can provide an export to any type
            var type = (Type)targetElement;

            // Interfaces and abstract classes yield no aspect instance, so the returned sequence
            // is empty for them and no policy attribute is added.
            if (type.IsClass && !type.IsAbstract)
            {
                // Add the part creation policy attribute to the type
                var customAttributeAspect = new CustomAttributeIntroductionAspect(
                    new ObjectConstruction(typeof(PartCreationPolicyAttribute).GetConstructor(new[] { typeof(CreationPolicy) }), this.policy));

                // The constructor argument is passed through unchanged. For example,
                // CreationPolicy.Shared on a class becomes
                // [PartCreationPolicy(CreationPolicy.Shared)] on it.
                yield return new AspectInstance(type, customAttributeAspect);
            }
        }
    }
}
