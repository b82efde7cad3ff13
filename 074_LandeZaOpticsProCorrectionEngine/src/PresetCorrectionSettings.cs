/*
 * Holds a preset as a standalone copy of correction settings. The constructor reads every key of
 * the given settings through its indexer into a new dictionary and makes that the Base. Later set,
 * remove and clear operations edit that dictionary directly. The parameterless constructor leaves
 * Base to whatever the base class or deserialization provides.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.CorrectionEngine.Settings
{
    [CollectionDataContract]
    public class PresetCorrectionSettings : CorrectionSettings
    {
        private ICorrectionSettings settings;

        public PresetCorrectionSettings()
        {
        }

        /// <summary>
        /// Chains to the one-argument constructor, so the null check and flattening run before
        /// Version is set.
        /// </summary>
        public PresetCorrectionSettings(ICorrectionSettings settings, string version) : this(settings)
        {
            Version = version;
        }

        public PresetCorrectionSettings(ICorrectionSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            this.settings = settings;
            // The settings field keeps the source, but the edit overrides below change only this
            // flattened Base.
            Base = Flatten(this.settings);
        }

        private static PelveNex.CorrectionEngine.Collection.Dictionary Flatten(ICorrectionSettings settings)
        {
            var dictionary = new PelveNex.CorrectionEngine.Collection.Dictionary();

            foreach (var key in settings.Keys)
            {
                dictionary[key] = settings[key];
            }

            return dictionary;
        }

        /// <inheritdoc/>
        protected override bool DoRemove(string key)
        {
            return Base.Remove(key);
        }

        /// <inheritdoc/>
        protected override void DoSetValue(string key, object value)
        {
            Base[key] = value;
        }

        /// <inheritdoc/>
        protected override void DoClear()
        {
            Base.Clear();
        }
    }
}
