/*
 * Supplies the correction engine configuration as one shared part, exposing the engine settings
 * and a cached hash of the camera body blacklist it was built with.
 */
namespace LandeZa.OpticsPro.DopCommon
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using LandeZa.OpticsPro.DopCommon.Properties;
    using LandeZa.OpticsPro.Interfaces;

    using PelveNex.CorrectionEngine.Interfaces.Initialization;
    using PelveNex.Extensibility;

    [PartCreationPolicy(CreationPolicy.Shared)]
    internal partial class CorrectionEngineConfiguration : ICorrectionEngineConfiguration
    {
        /// <summary>
        /// Worked out on the first read of BlackListHashCode, then cached for later reads.
        /// </summary>
        private readonly Lazy<int> blackListHashCode;

        private static readonly IEnumerable<ICameraBodyBlacklistItem> EmptyBlackList = Enumerable.Empty<ICameraBodyBlacklistItem>();

        private static readonly IEnumerable<ICameraBodyBlacklistItem> DefaultBlackList = Enumerable.Empty<ICameraBodyBlacklistItem>();

        /// <summary>
        /// Picks a blacklist by the ExtendedSupport setting and passes it to the other constructor;
        /// as declared, both candidate lists are empty sequences.
        /// </summary>
        public CorrectionEngineConfiguration() : this(Settings.Default.ExtendedSupport ? EmptyBlackList : DefaultBlackList)
        {
        }

        public ICorrectionEngineSettings CorrectionEngineSettings { get; private set; }

        public int BlackListHashCode
        {
            get
            {
                return this.blackListHashCode.Value;
            }
        }
    }
}
