namespace LandeZa.OpticsPro.Interfaces.Preview
{
    using System;

    /// <summary>
    /// Defines a model correction filter bound to a model.
    /// </summary>
    public interface ICorrectionFilter: ICloneable
    {
        /// <summary>
        /// Gets the correction filter. The underlying type is defined by the model name.
        /// </summary>
        object CorrectionFilter
        {
            // Cast this object according to Name; its type differs from model to model.
            get;
        }

        /// <summary>
        /// Gets the model name.
        /// </summary>
        string Name
        {
            get;
        }
    }
}
