using System;

namespace PelveNex.CorrectionEngine.Settings.Constraints
{

    /// <summary>
    /// Names a correction property for a definition listing: the correction it belongs to and the
    /// parameter's display token (for example "&lt;N:Active&gt;").
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class CorrectionDefinitionAttribute : Attribute
    {

        public CorrectionDefinitionAttribute(string correctionName, string parameterName)
        {
            this.CorrectionName = correctionName;
            this.ParameterName = parameterName;
        }

        public string CorrectionName { get; private set; }

        public string ParameterName { get; private set; }

    }

}
