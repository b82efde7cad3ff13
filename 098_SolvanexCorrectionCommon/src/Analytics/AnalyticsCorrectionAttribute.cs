/*
 * Tags a correction parameter for analytics under a fixed name, optionally passing its value
 * through a converter type. The constructor rejects a converter type that does not implement
 * IAnalyticsCorrectionConverter, so the error appears when the attribute is read by reflection.
 * GetValue returns the raw parameter value when no converter is given; otherwise it creates one
 * converter lazily for each attribute instance and reuses it.
 */
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Logger.Extension;
using System;

namespace Solvanex.Correction.Common.Analytics
{
    /// <summary>
    /// Is used to tag correction parameters to be sent to the analytics service
    /// </summary>
    public class AnalyticsCorrectionAttribute : Attribute
    {
        private readonly Type converterType;
        private IAnalyticsCorrectionConverter converter;

        public AnalyticsCorrectionAttribute(string name, Type converterType = null)
        {
            Name = name;
            this.converterType = converterType;
            if (this.converterType != null && this.converterType.GetInterface(typeof(IAnalyticsCorrectionConverter).FullName) == null)
                throw new ArgumentException("converterType should be a type implementing IAnalyticsCorrectionConverter");
        }

        public string Name { get; }

        public object GetValue(ICorrectionParameter parameter, ICorrectionsParameters parameters)
        {
            if (converterType == null)
                return parameter.GetValue();
            try
            {
                return GetOrCreateConverter().Convert(parameter, parameters);
            }
            catch (Exception exception)
            {
                Log.Helper.DopCommon().Error(exception, "Could not send {0} to analystics service", parameter.AppKitKey);
                // A failed conversion is logged and reported as an empty string instead of thrown,
                // so one bad parameter does not stop the others from being collected.
                return string.Empty;
            }
        }

        private IAnalyticsCorrectionConverter GetOrCreateConverter()
        {
            // The first use creates the converter through its parameterless constructor; if the
            // type has none, Activator throws, and that exception is caught and logged in
            // GetValue.
            return converter ?? (converter = (IAnalyticsCorrectionConverter)Activator.CreateInstance(converterType));
        }
    }

    public interface IAnalyticsCorrectionConverter
    {
        object Convert(ICorrectionParameter parameter, ICorrectionsParameters parameters);
    }
}
