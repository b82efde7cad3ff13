/*
 * Turns one attribute on a class, struct, interface, field or property into the per-target aspect
 * that records a dynamic payload. PostSharp multicasts it to matching elements and calls
 * ProvideAspects for each one. A Type target gets AnalyticsDynamicPayloadTypeAttribute and a field
 * or property gets AnalyticsDynamicPayloadValueAttribute. Both receive the same key, Path,
 * Converter and ConverterParameter.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PostSharp.Aspects;
using PostSharp.Extensibility;

namespace Solvanex.Analytics.Attributes
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Interface, AllowMultiple = true, Inherited = true)]
    [MulticastAttributeUsage(MulticastTargets.Class | MulticastTargets.Field | MulticastTargets.Interface | MulticastTargets.Struct | MulticastTargets.Property, AllowMultiple = true)]
    public class AnalyticsDynamicPayloadAttribute : Aspect, IAspectProvider
    {
        /// <summary>
        /// Required and non-empty; it becomes the payload key on the instance's IAnalyticsObject.
        /// </summary>
        private readonly string key;

        public AnalyticsDynamicPayloadAttribute(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            this.key = key;
        }

        /// <summary>
        /// When non-empty, GetterObject reads the public field, property or payload entry of this
        /// name from the starting value.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Created with Activator.CreateInstance and cast to IAnalyticsValueConverter when the
        /// getter is built; null means no conversion.
        /// </summary>
        public Type Converter { get; set; }

        public object ConverterParameter { get; set; }

        /// <summary>
        /// A member is judged by its declaring type, so a field on a struct or an abstract class is
        /// rejected just like the type itself.
        /// </summary>
        public override bool CompileTimeValidate(object target)
        {
            var type = target as Type;
            if (type == null)
            {
                var memberInfo = target as MemberInfo;
                if (memberInfo != null)
                {
                    type = memberInfo.DeclaringType;
                }
            }

            return type != null && type.IsClass && !type.IsAbstract && base.CompileTimeValidate(target);
        }

        public IEnumerable<AspectInstance> ProvideAspects(object targetElement)
        {
            // The target's kind picks the aspect: a type reads from the instance itself, and
            // anything else reads the field or property.
            if (targetElement is Type)
            {
                yield return new AspectInstance(targetElement, new AnalyticsDynamicPayloadTypeAttribute(key, Path, Converter, ConverterParameter));
            }
            else
            {
                yield return new AspectInstance(targetElement, new AnalyticsDynamicPayloadValueAttribute(key, Path, Converter, ConverterParameter));
            }
        }
    }
}
