/*
 * Pairs a settings dictionary with the mask it applies to; both are required and fixed at
 * construction.
 */
using System;
using System.Collections.Generic;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace PelveNex.CorrectionEngine.Settings.Local
{
    public class LocalSettings
    {
        private readonly IMask mask;
        private readonly IDictionary<string, object> settings;

        public IMask Mask
        {
            get
            {
                return mask;
            }
        }

        public IDictionary<string, object> Settings
        {
            get
            {
                return settings;
            }
        }

        /// <summary>
        /// Either null argument throws ArgumentNullException, so Mask and Settings are never null.
        /// The dictionary is held by reference, so later edits to it show through Settings.
        /// </summary>
        public LocalSettings(IDictionary<string, object> settings, IMask mask)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            if (mask == null)
            {
                throw new ArgumentNullException("mask");
            }

            this.mask = mask;
            this.settings = settings;
        }
    }
}
