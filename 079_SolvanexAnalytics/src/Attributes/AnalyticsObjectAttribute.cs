/*
 * Introduces IAnalyticsObject into the target class and gives each instance its own payload store.
 * Other aspects reach that store through the two static helpers, which cast the target and do
 * nothing when the cast fails. Fixed values go in one dictionary and getters go in the other. Each
 * read of the payload runs every getter and writes its result into the fixed dictionary. That
 * dictionary is the one returned.
 */
using System;
using System.Collections.Generic;
using Solvanex.Analytics.Interfaces;
using Solvanex.Analytics.Log;
using PostSharp.Aspects;
using PostSharp.Aspects.Advices;

namespace Solvanex.Analytics.Attributes
{
    [IntroduceInterface(typeof(IAnalyticsObject))]
    [Serializable]
    public class AnalyticsObjectAttribute : InstanceLevelAspect, IAnalyticsObject
    {
        /// <summary>
        /// Holds fixed values and also the last result of each dynamic getter, so a dynamic key
        /// replaces a fixed one of the same name on every read.
        /// </summary>
        private readonly IDictionary<string, object> analyticsDataHolder = new Dictionary<string, object>();
        /// <summary>
        /// Getters keyed like the fixed values; they run only when GetAnalyticsPayload is called.
        /// </summary>
        private readonly IDictionary<string, Func<object>> analyticsDynamicDataHolder = new Dictionary<string, Func<object>>();

        public AnalyticsObjectAttribute()
        {
        }

        /// <summary>
        /// The prefix names the object in the analytics, e.g. [AnalyticsObject("Lr")] on the
        /// Lightroom plug-in.
        /// </summary>
        public AnalyticsObjectAttribute(string prefix)
        {
            this.Prefix = prefix;
        }

        /// <summary>
        /// The prefix is the object's kind and type, e.g. "DataModel.BasicDirectory".
        /// </summary>
        public AnalyticsObjectAttribute(Enums.AnalyticsObjectType objectType, Enums.AnalyticsCoreType coreType)
            : this(objectType + "." + coreType)
        {
        }

        public string Prefix { get; set; }

        /// <summary>
        /// The call that gives the object's ID in the analytics, e.g. "GetApplicationActionID()".
        /// </summary>
        public string CreateIDGetter { get; set; }

        /// <summary>
        /// Each instance of the target gets a fresh aspect whose two dictionaries start empty, so
        /// payloads never mix between instances.
        /// </summary>
        public override object CreateInstance(AdviceArgs adviceArgs)
        {
            return new AnalyticsObjectAttribute();
        }

        /// <summary>
        /// A duplicate key logs a warning and the new value replaces the old one.
        /// </summary>
        public void RegisterPayload(string key, object value)
        {
            if (analyticsDataHolder.ContainsKey(key))
            {
                Log.AnalyticsLogExtension.Analytics(PelveNex.Logger.Extension.Log.Helper).Warn("DataHolder already contains key: {0}", key);
            }
            analyticsDataHolder[key] = value;
        }

        /// <summary>
        /// Same rule as RegisterPayload: a duplicate only warns, and the last getter registered
        /// wins.
        /// </summary>
        public void RegisterDynamicPayload(string key, Func<object> getter)
        {
            if (analyticsDynamicDataHolder.ContainsKey(key))
            {
                Log.AnalyticsLogExtension.Analytics(PelveNex.Logger.Extension.Log.Helper).Warn("DynamicDataHolder already contains key: {0}", key);
            }

            analyticsDynamicDataHolder[key] = getter;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy. With fixed {"A":1} and getter {"B":()=&gt;2} it
        /// returns {"A":1,"B":2}, and "B" stays stored afterwards. A throwing getter stops the loop
        /// with earlier results already written.
        /// </summary>
        public IDictionary<string, object> GetAnalyticsPayload()
        {
            foreach (KeyValuePair<string, Func<object>> keyValuePair in analyticsDynamicDataHolder)
            {
                analyticsDataHolder[keyValuePair.Key] = keyValuePair.Value();
            }

            return analyticsDataHolder;
        }

        /// <summary>
        /// Silently ignores targets that do not implement IAnalyticsObject, for example a class
        /// without AnalyticsObjectAttribute.
        /// </summary>
        internal static void RegisterPayload(object target, string key, object value)
        {
            var optics2Object = target as IAnalyticsObject;
            if (optics2Object != null)
            {
                optics2Object.RegisterPayload(key, value);
            }
        }

        internal static void RegisterDynamicPayload(object target, string key, Func<object> value)
        {
            var optics2Object = target as IAnalyticsObject;
            if (optics2Object != null)
            {
                optics2Object.RegisterDynamicPayload(key, value);
            }
        }
    }
}
