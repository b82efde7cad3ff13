/*
 * Wraps one module record as a downloadable caf entry, passing most properties straight through
 * and deriving CafId from the module Id. IsSame compares the entry with a profile id after
 * trimming the version suffix from both, and Dispose releases the wrapped module.
 */
using System;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PostSharp.Patterns.Contracts;

namespace PelveNex.Profiles
{
    public class CafInfos : ICafInfos, IDisposable
    {
        private readonly IModuleInfos moduleInfos;
        private readonly BodyInfos bodyInfos;

        public CafInfos(IModuleInfos moduleInfos, BodyInfos bodyInfos)
        {
            this.moduleInfos = moduleInfos;
            this.bodyInfos = bodyInfos;
        }

        #region Accessors

        public string Id
        {
            get { return moduleInfos.Id; }
        }

        /// <summary>
        /// Returns the text before the first underscore, so "AB12_3" gives "AB12". An Id with no
        /// underscore, or one that starts with an underscore, is returned whole because the index
        /// must be above zero.
        /// </summary>
        public string CafId
        {
            get
            {
                var index = moduleInfos.Id.IndexOf('_');
                if (index > 0)
                {
                    return moduleInfos.Id.Substring(0, index);
                }
                return moduleInfos.Id;
            }
        }

        public string Url
        {
            get { return moduleInfos.FileName; }
        }

        public BodyInfos Body
        {
            get { return bodyInfos; }
        }

        public string Description
        {
            get { return moduleInfos.Description; }
        }

        public string LensName
        {
            get { return moduleInfos.LensName; }
        }

        public string Version
        {
            get { return moduleInfos.Version; }
        }

        public int Revision
        {
            get { return moduleInfos.Revision; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Example with CafId "AB12", Version "12" and profileId "XY12": the caf id ends with the
        /// version and becomes "AB". The profile id is longer than 2, so it loses its last 2
        /// characters and becomes "XY", and the result is false. With an empty Version nothing is
        /// trimmed from either side.
        /// </summary>
        public bool IsSame([Required] string profileId)
        {
            var thisCafId = CafId;
            var versionPrefix = Version;
            if (thisCafId.EndsWith(versionPrefix))
            {
                thisCafId = thisCafId.Substring(0, thisCafId.Length - versionPrefix.Length);
            }
            if (profileId.Length > versionPrefix.Length)
            {
                profileId = profileId.Substring(0, profileId.Length - versionPrefix.Length);
            }
            return thisCafId == profileId;
        }

        /// <summary>
        /// Disposes the wrapped module, which the owning BodyInfos may also read from.
        /// </summary>
        public void Dispose()
        {
            moduleInfos.Dispose();
        }

        #endregion
    }
}
