/*
 * Instance-level aspect, ordered after AnalyticsObjectAttribute on the same type, that adds one
 * fixed key and value to each instance's payload. The value is fixed with the attribute, so every
 * instance of the type gets the same value. The registration happens when each instance is
 * initialized.
 */
using System;
using PostSharp.Aspects;
using PostSharp.Aspects.Dependencies;

namespace Solvanex.Analytics.Attributes
{
    [Serializable]
    [AspectTypeDependency(AspectDependencyAction.Order, AspectDependencyPosition.After, typeof(AnalyticsObjectAttribute), Target = AspectDependencyTarget.Type)]
    public class AnalyticsPayloadAttribute : InstanceLevelAspect
    {
        private readonly string key;
        private readonly object value;

        /// <summary>
        /// The value may be null; only the key is checked.
        /// </summary>
        public AnalyticsPayloadAttribute(string key, object value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            this.key = key;
            this.value = value;
        }

        /// <summary>
        /// A payload keyed by the payload type's name; on a property, the property gives the
        /// value.
        /// </summary>
        public AnalyticsPayloadAttribute(Enums.AnalyticsPayloadType payloadType)
            : this(payloadType.ToString(), null)
        {
        }

        public override void RuntimeInitialize(Type type)
        {
            base.RuntimeInitialize(type);
        }

        /// <summary>
        /// The base call runs first, then Instance receives the entry; if it is not an
        /// IAnalyticsObject, nothing is stored.
        /// </summary>
        public override void RuntimeInitializeInstance()
        {
            base.RuntimeInitializeInstance();

            AnalyticsObjectAttribute.RegisterPayload(Instance, key, value);
        }
    }
}
