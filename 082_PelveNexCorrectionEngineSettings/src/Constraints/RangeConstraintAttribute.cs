/*
 * Attribute that a property can carry once, and which overriding properties do not inherit; it
 * stores the bounds and default, and rejects reversed bounds when it is constructed.
 */
using System;

namespace PelveNex.CorrectionEngine.Settings.Constraints
{

    /// <summary>
    /// A numeric parameter bounded by minValue and maxValue (both inclusive), with its default.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class RangeConstraintAttribute : Attribute
    {

        public RangeConstraintAttribute(float minValue, float maxValue, float defaultValue)
        {
            // Equal bounds pass, so (1, 1, 1) allows a single value while (2, 1, 0) throws; the
            // default is stored without any check against the bounds.
            if (minValue > maxValue)
            {
                throw new ArgumentException("minValue must not be greater than maxValue");
            }

            this.MinValue = minValue;
            this.MaxValue = maxValue;
            this.DefaultValue = defaultValue;
        }

        public float MinValue { get; private set; }

        public float MaxValue { get; private set; }

        public float DefaultValue { get; private set; }

    }

}
