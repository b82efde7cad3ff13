/*
 * Type-level, instance-scoped aspect, ordered after AnalyticsObjectAttribute on the same type. For
 * every new instance, CreateInstance wraps that instance in a GetterObject with no location. It
 * then registers the getter's GetValue under the key on the instance's payload and returns a clone
 * as the instance's own aspect. If the instance is not an IAnalyticsObject, the registration does
 * nothing.
 */
using System;
using PostSharp.Aspects;
using PostSharp.Aspects.Dependencies;

namespace Solvanex.Analytics.Attributes
{
    [Serializable]
    [AspectTypeDependency(AspectDependencyAction.Order, AspectDependencyPosition.After, typeof(AnalyticsObjectAttribute), Target = AspectDependencyTarget.Type)]
    public class AnalyticsDynamicPayloadTypeAttribute : TypeLevelAspect, IInstanceScopedAspect
    {
        private readonly string key;
        private readonly string path;
        private readonly Type converter;
        private readonly object converterParameter;

        public AnalyticsDynamicPayloadTypeAttribute(string key, string path, Type converter, object converterParameter)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            this.key = key;
            this.path = path;
            this.converter = converter;
            this.converterParameter = converterParameter;
        }

        public override void RuntimeInitialize(Type type)
        {
            base.RuntimeInitialize(type);
        }

        /// <summary>
        /// Runs once per target instance; adviceArgs.Instance is the new object whose payload
        /// receives the getter.
        /// </summary>
        public object CreateInstance(AdviceArgs adviceArgs)
        {
            var currentInstance = adviceArgs.Instance;

            // With no LocationInfo the getter starts from the instance itself, so an empty path
            // makes the payload value the whole object.
            var getterObject = new GetterObject(currentInstance, path, converter, converterParameter);

            AnalyticsObjectAttribute.RegisterDynamicPayload(currentInstance, key, getterObject.GetValue);

            return MemberwiseClone();
        }

        public void RuntimeInitializeInstance()
        {
        }
    }
}
