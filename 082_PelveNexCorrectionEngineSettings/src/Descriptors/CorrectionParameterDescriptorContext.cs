/*
 * Type-descriptor context given to TypeConverter calls during descriptor conversion. It carries
 * the property descriptor being converted and the whole settings dictionary, so a converter can
 * consult other settings while converting one value. Both are set once in the constructor, and a
 * converter can cast its ITypeDescriptorContext back to this class to read Settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PelveNex.CorrectionEngine.Settings.Descriptors
{
    public class CorrectionParameterDescriptorContext : ITypeDescriptorContext, IServiceProvider
    {

        public CorrectionParameterDescriptorContext(IDictionary<string, object> settings, PropertyDescriptor descriptor)
        {
            PropertyDescriptor = descriptor;

            Settings = settings;
        }

        public PropertyDescriptor PropertyDescriptor { get; private set; }

        public IDictionary<string, object> Settings { get; private set; }

        public object Instance
        {
            get { throw new NotImplementedException(); }
        }

        public IContainer Container
        {
            get { throw new NotImplementedException(); }
        }

        public object GetService(Type serviceType)
        {
            throw new NotImplementedException();
        }

        public bool OnComponentChanging()
        {
            throw new NotImplementedException();
        }

        public void OnComponentChanged()
        {
            throw new NotImplementedException();
        }

    }

}
