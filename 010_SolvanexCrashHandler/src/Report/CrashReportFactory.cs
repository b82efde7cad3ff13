/*
 * Creates crash reports from every imported content factory: each factory builds one zippable for
 * the given crash info, and the report receives them together with the target file name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Solvanex.CrashHandler.Interfaces;

namespace Solvanex.CrashHandler.Report
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CrashReportFactory : ICrashReportFactory
    {
        private readonly IEnumerable<ICrashReportContentFactory> crashReportFactories;

        [ImportingConstructor]
        public CrashReportFactory([ImportMany] IEnumerable<ICrashReportContentFactory> crashReportFactories)
        {
            if (crashReportFactories == null)
                throw new ArgumentNullException("crashReportFactories");

            this.crashReportFactories = crashReportFactories;
        }

        #region ICrashReportFactory Members

        public ICrashReport CreateCrashReport(string fileName, ICrashInfo crashInfo)
        {
            // The projection is lazy; CrashReport copies it once, so each factory's CreateReport
            // runs once per report, in the order the imports are enumerated.
            return new CrashReport(fileName, crashInfo, crashReportFactories.Select(x => x.CreateReport(crashInfo)));
        }

        #endregion
    }
}
