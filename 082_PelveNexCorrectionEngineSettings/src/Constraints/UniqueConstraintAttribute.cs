using System;

namespace PelveNex.CorrectionEngine.Settings.Constraints
{

    /// <summary>
    /// A parameter taking one value out of a set (an enum member given as its Int64 value), with
    /// its default.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class UniqueConstraintAttribute : Attribute
    {

        public UniqueConstraintAttribute(Int64 defaultValue)
        {
            this.DefaultValue = defaultValue;
        }

        public Int64 DefaultValue { get; private set; }

    }

}
