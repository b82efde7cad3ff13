/*
 * Chooses the descriptor class for a property. An enum-typed property whose converter is an
 * AppKitEnumConverter gets EnumCorrectionParameterDescriptor, which maps values through
 * AppKitEnumAttribute names; any other property gets the plain CorrectionParameterDescriptor.
 */
using PelveNex.CorrectionEngine.Settings.Converters;
using System;
using System.ComponentModel;

namespace PelveNex.CorrectionEngine.Settings.Descriptors
{

    class CorrectionParameterDescriptorFactory
    {

        public CorrectionParameterDescriptor Create(PropertyDescriptor propertyDescriptor)
        {
            if (propertyDescriptor == null)
            {
                throw new ArgumentNullException("propertyDescriptor");
            }

            if (propertyDescriptor.PropertyType.IsEnum && propertyDescriptor.Converter is AppKitEnumConverter)
            {
                return new EnumCorrectionParameterDescriptor(propertyDescriptor);
            }

            return new CorrectionParameterDescriptor(propertyDescriptor);
        }

    }

}
