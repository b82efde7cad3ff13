using System;
using System.Reflection;
using PostSharp.Aspects;
using PostSharp.Aspects.Dependencies;
using PostSharp.Reflection;

namespace Solvanex.Analytics.Attributes
{
    /// <summary>
    /// Field- or property-level half of AnalyticsDynamicPayloadAttribute; ordered after
    /// AnalyticsObjectAttribute so the target already implements IAnalyticsObject when the getter
    /// is registered.
    /// </summary>
    [Serializable]
    [AspectTypeDependency(AspectDependencyAction.Order, AspectDependencyPosition.After, typeof(AnalyticsObjectAttribute), Target = AspectDependencyTarget.Type)]
    public class AnalyticsDynamicPayloadValueAttribute : LocationLevelAspect, IInstanceScopedAspect
    {
        private string key;

        private readonly string path;
        private readonly Type converter;
        private readonly object converterParameter;

        private LocationInfo internalLocationInfo;

        public AnalyticsDynamicPayloadValueAttribute(string key, string path, Type converter, object converterParameter)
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

        /// <summary>
        /// The field's or property's own value, keyed by the name of that field or property
        /// (known once RuntimeInitialize receives its location).
        /// </summary>
        public AnalyticsDynamicPayloadValueAttribute()
        {
        }

        /// <summary>
        /// The field's or property's own value, keyed by the name of the AnalyticsPayloadType
        /// member numbered payloadType.
        /// </summary>
        public AnalyticsDynamicPayloadValueAttribute(int payloadType)
            : this(((Enums.AnalyticsPayloadType)payloadType).ToString(), null, null, null)
        {
        }

        public override void RuntimeInitialize(LocationInfo locationInfo)
        {
            base.RuntimeInitialize(locationInfo);

            // Kept so each per-instance getter can read this field or property from its own
            // object.
            internalLocationInfo = locationInfo;
            if (key == null && locationInfo != null)
            {
                key = LocationName(locationInfo);
            }
        }

        /// <summary>
        /// The name of the field or property a location stands for. PostSharp's LocationInfo gives
        /// it as Name; the stand-in's has no such member, so the member it wraps is read here.
        /// </summary>
        private static string LocationName(LocationInfo locationInfo)
        {
            foreach (var field in typeof(LocationInfo).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                var member = field.GetValue(locationInfo) as MemberInfo;
                if (member != null)
                {
                    return member.Name;
                }
            }

            return null;
        }

        public object CreateInstance(AdviceArgs adviceArgs)
        {
            var currentInstance = adviceArgs.Instance;

            // Registration happens here, once per target instance, because only CreateInstance
            // sees the instance.
            var getterObject = new GetterObject(internalLocationInfo, currentInstance, path, converter, converterParameter);

            AnalyticsObjectAttribute.RegisterDynamicPayload(currentInstance, key, getterObject.GetValue);

            // The clone is the per-instance aspect; registration above is its only effect.
            return MemberwiseClone();
        }

        public void RuntimeInitializeInstance()
        {
        }
    }
}
