/*
 * A CorrectionParameter whose IsReadOnly is always true, so SetValue and RemoveValue always throw
 * while reads still work, whatever the descriptor says.
 */
namespace PelveNex.CorrectionEngine.Settings
{
    using PelveNex.CorrectionEngine.Settings.Descriptors;

    using System.Collections.Generic;

    internal class ReadOnlyCorrectionParameter: CorrectionParameter
    {
        public ReadOnlyCorrectionParameter(CorrectionParameterDescriptor propertyDescriptor, IDictionary<string, object> correctionSettings)
            : base(propertyDescriptor, correctionSettings)
        {
        }

        public override bool IsReadOnly => true;
    }
}
