/*
 * Abstract base for UI parameters that read and write properties through a shared mapper and raise
 * change notifications. Each parameter keeps a set of property ids it knows, filled by
 * RegisterKnownProperties, which first registers linked parameters and then merges their ids.
 * Subclasses supply availability, enabling and the copying of properties between sources. The
 * remaining virtual hooks default to doing nothing or returning false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using PelveNex.PropertySources;

namespace PelveNex.UI
{
    public abstract class UIParams : INotifyPropertyChanged
    {
        #region Members
        /// <summary>
        /// Optional linked parameters; when set, their known ids are merged into this one's, and
        /// subclasses notify or activate them on changes.
        /// </summary>
        public UIParams m_prmActivate;
        public UIParams m_prmIncludePreset;
        protected UIParamToCorrPropertyMapper m_mapper;
        /// <summary>
        /// A set, so registering the same id twice keeps one entry.
        /// </summary>
        private readonly HashSet<string> _knownProperties;
        #endregion

        #region Contructors

        public UIParams(UIParamToCorrPropertyMapper i_mapper)
        {
            m_mapper = i_mapper;
            _knownProperties = new HashSet<string>();
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        #region abstract Properties
        public abstract bool Available { get; }
        public abstract bool Enabled { get; }
        #endregion

        #region abstract Methods
        public abstract bool AffectProperties(PropertySource i_src, ref PropertySource o_dest);
        public abstract bool ExtractProperties(PropertySource i_dest);
        #endregion

        #region virtual Properties
        public virtual bool BackTranslate
        {
            get { return false; }
        }
        #endregion

        #region Accessors

        public IEnumerable<string> KnownProperties
        {
            get { return _knownProperties; }
        }
        #endregion

        #region UIParams Members

        /// <summary>
        /// Default true; subclasses combine it with their tracking flag when pushing values to the
        /// mapper.
        /// </summary>
        protected bool m_bSoloOnTrack = true;
        protected string m_strRegistration = String.Empty;

        public string RegisterName
        {
            get
            {
                return m_strRegistration;
            }
            set
            {
                m_strRegistration = value;
            }
        }

        public bool SoloOnTrack
        {
            get { return m_bSoloOnTrack; }
        }

        #endregion

        #region Methods

        #region virtual Methods

        /// <summary>
        /// The default ignores the tracking flag and forwards to AffectProperties.
        /// </summary>
        public virtual bool CorrectionAffectProperties(bool i_bTracking, PropertySource i_src, ref PropertySource o_dest)
        {
            return AffectProperties(i_src, ref o_dest);
        }

        public virtual bool ForcePropertiesOnRelease(ref PropertySource o_dest)
        {
            return false;
        }

        public bool KnowsProperty(string pid)
        {
            return _knownProperties.Contains(pid);
        }

        /// <summary>
        /// The base notification covers Available only; subclasses add their own value names.
        /// </summary>
        public virtual void PropertiesUpdated(bool pSelectionChanged)
        {
            OnPropertyChanged(new PropertyChangedEventArgs("Available"));
        }

        public virtual void RegisterKnownProperties()
        {
            RegisterDependencyProperties(m_prmActivate);
        }

        public virtual void Reset(bool i_bTracking)
        {
        }

        public virtual void TranslateBackForItem(object i_item, PropertySource i_src, ref PropertySource o_dest)
        {
        }

        public virtual void TranslateForItem(object i_item, PropertySource i_src, ref PropertySource o_dest)
        {
        }

        public virtual bool UpdatePreset(ref PropertySource io_preset)
        {
            return false;
        }

        #endregion

        #region protected Methods

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Copies the delegate first so an unsubscribe between the check and the call cannot
            // leave a null invocation.
            var handlers = PropertyChanged;
            if (handlers != null)
            {
                handlers(this, e);
            }
        }

        /// <summary>
        /// Registers the dependent parameter first so its set is complete before being merged; a
        /// null link adds nothing.
        /// </summary>
        protected void RegisterDependencyProperties(UIParams prm)
        {
            if (prm != null)
            {
                prm.RegisterKnownProperties();

                foreach (string pid in prm.KnownProperties)
                {
                    RegisterProperty(pid);
                }
            }
        }

        protected void RegisterProperty(string pid)
        {
            _knownProperties.Add(pid);
        }

        #endregion

        #endregion
    }
}
