/*
 * Attribute that a property can carry once, and which overriding properties do not inherit; it
 * holds the boolean default passed to its constructor, readable but not settable from outside.
 */
using System;

namespace PelveNex.CorrectionEngine.Settings.Constraints
{

    /// <summary>
    /// A true/false parameter, with its default.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class BooleanConstraintAttribute : Attribute
    {

        public BooleanConstraintAttribute(bool defaultValue)
        {
            this.DefaultValue = defaultValue;
        }

        public bool DefaultValue { get; private set; }

    }

}
