using System;
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel;
using System.Collections;
using PelveNex.PropertySources;
using PelveNex.UI.Undo;
using PelveNex.Profiles;
using PelveNex.Undo;

namespace PelveNex.UI
{
    /// <summary>
    /// This class is intended for allowing the interface of the binding of UIParams (master Parameters) 
    /// on some propertysource as well as the undo/redo machinery
    /// </summary>
    public abstract class UIParamToCorrPropertyMapper : INotifyPropertyChanged, IEnumerable
    {
        #region definitions
        /// <summary>
        /// delegate for the cycle ends event 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="stackIds"></param>
        /// <param name="stackParams"></param>
        /// <param name="i_bTracking"></param>
        public delegate void PropertyChangedCycleEndsHandler(object sender, Stack<string> stackIds, Stack<UIParams> stackParams, bool i_bTracking);

        /// <summary>
        /// Pseudo property id used only to open a push cycle; PushPropertyValue never writes it to
        /// an item.
        /// </summary>
        public static string s_strComplexOps = "ComplexOps";
        #endregion

        #region construction

        /// <summary>
        /// The default master source is kept only to be handed out through MasterDefault.
        /// </summary>
        public UIParamToCorrPropertyMapper(IPropertySource i_srcMasterDefault)
        {
            m_srcMasterDefault = i_srcMasterDefault;
        }

        #endregion

        #region events implementation

        /// <summary>
        /// Event notifying of the end of the propagation of a property 
        /// </summary>
        public event PropertyChangedCycleEndsHandler CycleEnds;
        
        
        /// <summary>
        /// Event notifying of the end of the propagation of a property 
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region for overriding in derived classes
        /// <summary>
        /// This method allows for getting values on the current item 
        /// the updated values from the correction plugins.
        /// (it has to do transfert between ptc and xmp as for any dxoproperty as well)
        /// </summary>
        /// <param name="i_prm"></param>
        /// <param name="i_strProperty"></param>
        /// <returns></returns>
        public abstract PropertyValue GetCurrentItemProperty(UIParams i_prm, string i_strProperty);

        /// <summary>
        /// This method gives the property source of the current item
        /// </summary>
        /// <returns></returns>
        public abstract IPropertySource GetCurrentItemPropertySource();

        /// <summary>
        /// This method allows for setting values on the current item 
        /// the updated values from the correction plugins.
        /// (it has to do transfert between ptc and xmp as for any dxoproperty as well)
        /// </summary>
        /// <param name="i_strProperty"></param>        
        /// <param name="i_type"></param>        
        /// <param name="i_Value"></param>        
        /// <param name="i_manager"></param>        
        /// <returns></returns>
        public abstract bool SetCurrentItemProperty(string i_strProperty, PropertyType i_type, PropertyValue i_Value, UndoRedoManager i_manager);

        /// <summary>
        /// This method allows for getting values on the exif for the current item 
        /// </summary>
        /// <param name="i_id"></param>
        /// <returns></returns>
        public abstract PropertyValue GetCurrentExifProperty(PropertyId i_id);

        /// <summary>
        /// This method allow for getting exif property values as a string for the current item      
        /// </summary>
        /// <param name="i_id"></param>
        /// <returns></returns>
        public abstract string GetCurrentExifPropertyStr(PropertyId i_id);

        /// <summary>
        /// This method permits sending a complex command that will call intelligently various plugins
        /// from one property submission. 
        /// </summary>
        /// <param name="i_strProperty"></param>
        /// <param name="i_type"></param>
        /// <param name="i_Value"></param>
        /// <param name="i_manager"></param>
        /// <returns></returns>
        public abstract bool SetProperty(string i_strProperty, PropertyType i_type,
                                 PropertyValue i_Value, UndoRedoManager i_manager);

        /// <summary>
        /// This method permits to get properties from the ptp browser
        /// </summary>
        /// <param name="i_prm"></param>
        /// <param name="i_strProperty"></param>
        /// <returns></returns>
        public abstract PropertyValue GetProperty(UIParams i_prm, string i_strProperty);

        /// <summary>
        /// Transfert a property form a source property to a dest property. Handle ptp/xmp transfert when needed
        /// </summary>
        /// <param name="i_strSrcProperty"></param>
        /// <param name="i_strDestProperty"></param>
        /// <param name="i_type"></param>
        /// <param name="i_converter"></param>
        /// <param name="i_manager"></param>
        /// <returns></returns>
        public abstract bool TransfertProperty(string i_strSrcProperty, string i_strDestProperty, PropertyType i_type,
                                       TransfertParamConverter i_converter, UndoRedoManager i_manager);

        /// <summary>
        /// Transfer a property on the current item
        /// </summary>
        /// <param name="i_strSrcProperty"></param>
        /// <param name="i_strDestProperty"></param>
        /// <param name="i_type"></param>
        /// <param name="i_converter"></param>
        /// <param name="i_manager"></param>
        /// <returns></returns>
        public abstract bool TransfertCurrentItemProperty(string i_strSrcProperty, string i_strDestProperty, PropertyType i_type,
                                       TransfertParamConverter i_converter, UndoRedoManager i_manager);
       
        /// <summary>
        /// The image has a profile
        /// </summary>
        /// <returns>true if hasProfile, false if not, null if unsure</returns>
        public abstract Nullable<bool> HasProfile
        {
            get;
        }

        /// <summary>
        /// the image has a profile
        /// </summary>
        /// <returns>true if hasProfile, false if not, null if unsure</returns>
        public virtual Nullable<bool> HasNotProfile
        {
            get
            {
                // Null (unknown) stays null; HasNotProfile negates only a known answer.
                Nullable<bool> bProfile = HasProfile;
                if (bProfile == null)
                {
                    return null;
                }
                if (bProfile == true)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Has whitebalance presets from the bodies or from as shot wb (return true when it is from as shot)
        /// </summary>
        /// <param name="i_id"></param>
        /// <param name="o_IsAsShot"></param>
        /// <returns></returns>
        public abstract bool HasWBPresetInBodies(int i_id,out bool o_IsAsShot);

        /// <summary>
        /// is the is a RAW one
        /// </summary>
        /// <returns>true if isRaw, false if not, null if unsure</returns>
        public abstract Nullable<bool> IsRAWImage
        {
            get;
        }

        /// <summary>
        /// Is the mapper readonly or read/write
        /// </summary>
        public abstract Boolean IsReadOnly
        {
            get;
        }
        
        /// <summary>
        /// Is the Mapper read/write
        /// </summary>
        public virtual Boolean IsReadWrite
        {
            get
            {
                return !IsReadOnly;
            }
        }

        /// <summary>
        /// Indicate if the current item is a RGB tiff like (for future use).
        /// </summary>
        public abstract Nullable<bool> IsRGBImage
        {
            get;
        }
      
        /// <summary>
        /// Current view's profile
        /// </summary>
        /// <returns>the current profile</returns>
        public abstract PelveNex.CorrectionEngine.Interfaces.Calibration.IProfile Profile { get;}

        /// <summary>
        /// Are all the values returned as shot?
        /// </summary>
        public abstract bool IsAllAsShot {get; }

        /// <summary>
        /// Return the undredo manager from the current server...if any
        /// </summary>
        public abstract UndoRedoManager UndoRedoManager
        {
            get;
        }
        #endregion

        #region accessors
        /// <summary>
        /// Accessor
        /// </summary>
        /// <param name="i_idParam"></param>
        /// <returns></returns>
        public UIParams this[string i_idParam]
        {
            get
            {
                if (m_dictParams.ContainsKey(i_idParam))
                {
                    return m_dictParams[i_idParam];
                }
                else
                {
                    // An unknown id throws instead of returning null, so callers should check with
                    // ContainsParam first.
                    throw new IndexOutOfRangeException(i_idParam);
                }
            }
        }


        /// <summary>
        /// Accessor
        /// </summary>
        public IPropertySource MasterDefault
        {
            get
            {
                return m_srcMasterDefault;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Adds a parameter/name to the mapper. Returns the parameter binder
        /// </summary>
        public UIParams AddUIParams(UIParams prm, string idParam)
        {
            // When the id is already registered, the old instance is kept unless the new one is a
            // strict subtype of it, so a more specific type replaces it.
            if (m_dictParams.ContainsKey(idParam) == true)
            {
                UIParams uiOld = m_dictParams[idParam];
                Type t = prm.GetType();
                Type tOld = uiOld.GetType();
                if (t == tOld)
                {
                    return uiOld;
                }
                if (tOld.IsAssignableFrom(t) == false)
                {
                    return uiOld;
                }
                m_dictParams.Remove(idParam);
                // The old entry is also dropped from the back-translation set so that no stale
                // binder stays there.
                if (m_dictBackParams.ContainsKey(idParam))
                {
                    m_dictBackParams.Remove(idParam);
                }
            }
            m_dictParams.Add(idParam, prm);
            if (prm.BackTranslate)
            {
                m_dictBackParams.Add(idParam, prm);
            }
            // The name must be set before RegisterKnownProperties, which may depend on it.
            prm.RegisterName = idParam;
            prm.RegisterKnownProperties();
            return prm;
        }


        /// <summary>
        /// Adds a parameter/name to the mapper/ Returns the parameter binder 
        /// </summary>
        /// <param name="prm"></param>
        /// <param name="idParamUI"></param>
        /// <param name="idParamRoot"></param>
        /// <param name="i_bDesactivable"></param>
        /// <param name="i_bPresetable"></param>
        /// <returns></returns>
        public UIParams AddUIParams(UIParams prm, string idParamUI, string idParamRoot, bool i_bDesactivable,
            bool i_bPresetable)
        {
            // This can return an instance registered earlier rather than prm, so the links below
            // are attached to the instance that is really in use.
            UIParams prmActive = AddUIParams(prm, idParamUI);
            if (prmActive == null)
            {
                return null;
            }
            UIParamActivate prmActivate = null;
            if (i_bDesactivable == true)
            {
                // Activation and preset parameters are shared by every UI parameter that uses the
                // same root, because AddUIParams returns the instance already registered for that
                // id.
                string strIdParamActive = idParamRoot + ".Active";
                prmActivate = new UIParamActivate(idParamRoot, this);
                prmActivate = AddUIParams(prmActivate, strIdParamActive) as UIParamActivate;
                if (prmActivate != null)
                {
                    prmActive.m_prmActivate = prmActivate;
                }
            }
            if (i_bPresetable == true)
            {
                string strIdParamInclude = idParamRoot + ".Included";
                UIParamIncludePreset prmPreset = new UIParamIncludePreset(idParamRoot, this);
                prmPreset = AddUIParams(prmPreset, strIdParamInclude) as UIParamIncludePreset;
                if (prmPreset != null)
                {                  
                    prmActive.m_prmIncludePreset = prmPreset;
                    if (prmActivate != null)
                    {
                        prmActivate.m_prmIncludePreset = prmPreset;
                    }
                }
            }
            // Called again after the activate and preset links are set, so the properties they add
            // are registered too.
            prmActive.RegisterKnownProperties();
            return prmActive;
        }


        /// <summary>
        /// Clean all the contained parameters
        /// </summary>
        public void CleanParams()
        {
            m_dictParams.Clear();
            m_dictBackParams.Clear();
        }


        /// <summary>
        /// Tells if an id param is registered with this mapper
        /// </summary>
        /// <param name="i_strCheck"></param>
        /// <returns></returns>
        public bool ContainsParam(string i_strCheck)
        {
            return m_dictParams.ContainsKey(i_strCheck);
        }


        /// <summary>
        /// Makes the list of sensitive back translated params. This list is made depending on
        /// the availability of back translated params
        /// </summary>
        /// <returns></returns>
        public List<UIParams> MakeSensitiveBackTranslateParamsList(IPropertySource i_src)
        {
            List<UIParams> lstPrm = new List<UIParams>();

            foreach (UIParams prm in m_dictBackParams.Values)
            {
                foreach (String s in prm.KnownProperties)
                {
                    // A parameter is added once, on the first known property the source has; the
                    // break stops it being added twice.
                    if (i_src[s] == Property.Empty)
                    {
                        continue;
                    }
                    lstPrm.Add(prm);
                    break;
                }
            }
            return lstPrm;
        }


        /// <summary>
        /// Makes the list of sensitive params associated with a given property
        /// </summary>
        /// <returns></returns>
        public List<UIParams> MakeSensitiveParamsList(IProperty i_prop)
        {
            List<UIParams> lstPrm = new List<UIParams>();
            foreach (UIParams prm in m_dictParams.Values)
            {
                if (prm.KnowsProperty(i_prop.Name))
                {
                    lstPrm.Add(prm);
                }
            }
            return lstPrm;
        }


        /// <summary>
        /// Makes the list of sensitive params depending on a given property source
        /// </summary>
        /// <returns></returns>
        public List<UIParams> MakeSensitiveParamsList(IPropertySource i_src)
        {
            List<UIParams> lstPrm = new List<UIParams>();

            foreach (UIParams prm in m_dictParams.Values)
            {
                foreach (String s in prm.KnownProperties)
                {
                    if (i_src[s] == Property.Empty)
                    {
                        continue;
                    }
                    lstPrm.Add(prm);
                    break;
                }
            }
            return lstPrm;
        }


        /// <summary>
        /// Pops a Property placed in the stack of properties.
        /// </summary>
        public void PopPropertyValue(bool i_bTracking)
        {
            PopPropertyValue(true, i_bTracking);
        }


        public void PopPropertyValue(bool i_bCycleEnd, bool i_bTracking)
        {
            // An unbalanced pop at depth zero is ignored, so the depth never wraps below zero.
            if (m_uiStackDepth == 0)
            {
                return;
            }
            m_uiStackDepth--;
            // Only the outermost pop does the work; nested pops only lower the depth.
            if (m_uiStackDepth == 0)
            {
               
                bool bPropIds = m_stackPropIds != null && m_stackPropIds.Count != 0;
                UndoRedoManager undoRedoManager = UndoRedoManager;
                if (i_bTracking == false)
                {
                    // A non-tracking end (for example the end of a drag) closes the open undo
                    // group, so the tracked steps become one undo entry.
                    if (undoRedoManager != null)
                    {
                        // cleaning undo of any timed property so that it's kept clear
                        undoRedoManager.Close(typeof(PropertyUndoRedoBase));
                    }
                }
                if (bPropIds)
                {

                    // Only the parameters that pushed in this cycle are refreshed, and only when
                    // at least one property was really written.
                    UpdateSourceLimited(m_stackPushers);
                }
                if (i_bCycleEnd == true)
                {
                    if (CycleEnds != null)
                    {
                        // we tell the UI controls that a cycle ends in case there is an action to do.
                        // so a control would act only if needed
                        if (bPropIds || i_bTracking == false)
                        {
                            CycleEnds(this, m_stackPropIds, m_stackPushers, i_bTracking);
                        }
                    }
                }
                // The stacks are dropped after the event, so handlers can read them during
                // CycleEnds but must not keep them.
                if (m_stackPushers != null)
                {
                    m_stackPushers.Clear();
                    m_stackPushers = null;
                }
                if (m_stackPropIds != null)
                {
                    m_stackPropIds.Clear();
                    m_stackPropIds = null;
                }
            }
        }


        /// <summary>
        /// This method is in charge of sending a complex set of commands as a whole. 
        /// </summary>
        /// <param name="i_bTracking"></param>
        public void PushComplexOps(bool i_bTracking)
        {
            PushComplexOps(null, i_bTracking);
        }


        /// <summary>
        /// Version of the above with pusher
        /// </summary>
        /// <param name="i_bTracking"></param>
        /// <param name="prm"></param>
        public void PushComplexOps(UIParams prm, bool i_bTracking)
        {
            // ComplexOps is never written; this only raises the depth so that later pushes join
            // one cycle until the matching pop.
            PushPropertyValue(prm, s_strComplexOps, PropertyType.INT, null, i_bTracking, true);
        }


        /// <summary>
        /// Push A Property on a stack that will be popped out afterwards after modification of this property
        /// within the active cycle
        /// </summary>
        /// <param name="i_idProperty"></param>
        /// <param name="i_type"></param>
        /// <param name="value"></param>
        /// <param name="i_bTracking"></param>
        public bool PushPropertyValue(UIParams i_pusher, string i_idProperty, PropertyType i_type, PropertyValue value, bool i_bTracking, bool i_bSolo)
        {
            bool bTreat = true;
            try
            {
                // The depth goes up before anything can throw, so every push, failed or not, must
                // be matched by a pop.
                m_uiStackDepth++;
                if (m_stackPushers == null)
                {
                    m_stackPushers = new Stack<UIParams>();
                }
                if (i_pusher != null)
                {
                    if (m_stackPushers.Contains(i_pusher) == false)
                    {
                        m_stackPushers.Push(i_pusher);
                    }
                }
                if (m_stackPropIds != null)
                {
                    // A property already written in this cycle is skipped, which stops loops when
                    // parameters feed each other; the call then returns false.
                    if (m_stackPropIds.Contains(i_idProperty))
                    {
                        bTreat = false;
                    }
                    else
                    {
                        bTreat = true;
                    }
                }
                else
                {
                    m_stackPropIds = new Stack<string>();
                    bTreat = true;
                }
                // Solo pushes write only the current item; other pushes go through SetProperty to
                // the whole selection.
                if (bTreat == true && !s_strComplexOps.Equals(i_idProperty))
                {
                    if (i_bSolo == true)
                    {                        
                        bTreat = SetCurrentItemProperty(i_idProperty, i_type, value, UndoRedoManager);
                    }
                    else
                    {
                        bTreat = SetProperty(i_idProperty, i_type, value, UndoRedoManager);
                    }
                    if (bTreat == true)
                    {
                        // Only successful writes are recorded, so a cycle where every write failed
                        // refreshes nothing.
                        m_stackPropIds.Push(i_idProperty);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception becomes a false return; the depth has already been raised, so the
                // caller's pop still balances it.
                string s = e.Message;
                bTreat = false;
            }
            return bTreat;
        }

       
        /// <summary>
        /// Push A Property on a stack that will be popped out afterwards after modification of this property
        /// within the active cycle
        /// </summary>
        /// <param name="i_idSrcProperty"></param>
        /// <param name="i_idDestProperty"></param>
        /// <param name="i_type"></param>
        /// <param name="i_converter"></param>
        /// <param name="i_bTracking"></param>
        public bool PushTransfertProperty(UIParams i_pusher, string i_idSrcProperty, string i_idDestProperty, PropertyType i_type, TransfertParamConverter i_converter, bool i_bTracking, bool i_bSolo)
        {
            bool bTreat = true;
            try
            {
                if (m_stackPushers == null)
                {
                    m_stackPushers = new Stack<UIParams>();
                }
                if (i_pusher != null)
                {
                    if (m_stackPushers.Contains(i_pusher) == false)
                    {
                        m_stackPushers.Push(i_pusher);
                    }
                }
                if (m_stackPropIds == null)
                {
                    m_stackPropIds = new Stack<string>();
                }
                // Unlike PushPropertyValue, a destination already written in this cycle is written
                // again here.
                m_uiStackDepth++;
                if (bTreat == true)
                {
                    if (i_bSolo == true)
                    {
                        bTreat = TransfertCurrentItemProperty(i_idSrcProperty, i_idDestProperty, i_type, i_converter, UndoRedoManager);
                    }
                    else
                    {
                        bTreat = TransfertProperty(i_idSrcProperty, i_idDestProperty, i_type, i_converter, UndoRedoManager);
                    }
                    if (bTreat == true)
                    {
                        m_stackPropIds.Push(i_idDestProperty);
                    }
                }
            }
            catch (Exception e)
            {
                string s = e.Message;
                bTreat = false;
            }
            return bTreat;
        }


        /// <summary>
        /// Propagate the PropertyChanged. If there is a property string in argument then the PropertyChanged
        /// event will be sent with the given name. Otherwise all properties are sent as modified
        /// </summary>
        /// <param name="i_prop"></param>
        public void UpdateMapperProperties(string i_prop)
        {
            OnPropertySourceChanged(new PropertyChangedEventArgs(i_prop));
        }


        /// <summary>
        /// Propagate the PropertyChanged. 
        /// </summary>
        public void UpdateMapperProperties()
        {
            // Raises change events for every mapper-level flag, since any update may change the
            // current image's state.
            OnPropertySourceChanged(new PropertyChangedEventArgs("IsRAWImage"));
            OnPropertySourceChanged(new PropertyChangedEventArgs("IsRGBImage"));
            OnPropertySourceChanged(new PropertyChangedEventArgs("IsReadOnly"));
            OnPropertySourceChanged(new PropertyChangedEventArgs("IsReadWrite"));
            OnPropertySourceChanged(new PropertyChangedEventArgs("HasProfile"));
            OnPropertySourceChanged(new PropertyChangedEventArgs("HasNotProfile"));
            OnPropertySourceChanged(new PropertyChangedEventArgs("Profile"));
            OnPropertySourceChanged(new PropertyChangedEventArgs("IsAllAsShot"));
        }


        /// <summary>
        /// Updates the UIParams for a given changed property 
        /// </summary>
        /// <param name="i_prop"></param>
        public virtual void UpdatePropertyNames(IProperty i_prop)
        {
            if (i_prop == null)
            {
                return;
            }
            List<UIParams> lstPrm = MakeSensitiveParamsList(i_prop);
            UpdateSourceLimited(lstPrm);
        }


        /// <summary>
        /// Updates the UIParams for a given changed enumerable property source 
        /// </summary>
        /// <param name="i_srdUpdate"></param>
        public virtual void UpdatePropertyNamesEnumerable(IPropertySource i_srdUpdate)
        {
            if (i_srdUpdate == null)
            {
                // A null source means the change is unknown, so every parameter is refreshed.
                UpdateSource(false);
                return;
            }
            List<UIParams> lstPrm = MakeSensitiveParamsList(i_srdUpdate);
            UpdateSourceLimited(lstPrm);
        }


        /// <summary>
        /// Update all the source and invite the UIParams to update themselves
        /// </summary>
        /// <param name="pSelectionChanged"></param>
        public virtual void UpdateSource(bool pSelectionChanged)
        {
            UpdateMapperProperties();
            foreach (UIParams prm in m_dictParams.Values)
            {
                prm.PropertiesUpdated(pSelectionChanged);
            }
        }


        /// <summary>
        /// Update the source and invite the only those UIParams to update themselves that are
        /// pointed by i_uiparams
        /// </summary>
        /// <param name="i_uiparams"></param>
        public virtual void UpdateSourceLimited(IEnumerable<UIParams> i_uiparams)
        {
            if (i_uiparams == null)
            {
                // A null list also means refresh everything, not refresh nothing.
                UpdateSource(false);
                return;
            }
            UpdateMapperProperties();
            foreach (UIParams prm in i_uiparams)
            {
                prm.PropertiesUpdated(false);
            }
        }
        #endregion

        #region  public members
        /// <summary>
        /// Enumerator
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            // Enumerates KeyValuePair entries of id and parameter, not the parameters alone.
            return m_dictParams.GetEnumerator();
        }
        #endregion

        #region private methods

        #region event throwers

        /// <summary>
        /// This is invoked when one the function has been called and that the control should refresh
        /// itself
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnPropertySourceChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion

        #endregion
      
        #region members

        /// <summary>
        /// dictionary of the parameters
        /// </summary>
        protected Dictionary<string, UIParams> m_dictParams = new Dictionary<string, UIParams>();
        
        /// <summary>
        /// dictionary of the back translation parameters
        /// </summary>
        protected Dictionary<string, UIParams> m_dictBackParams = new Dictionary<string, UIParams>();
        
        /// <summary>
        /// A stack giving the list of ids of properties that can be transformed - considering the levels
        /// activated on a given stack
        /// </summary>
        protected Stack<string> m_stackPropIds = null;
       
        /// <summary>
        /// A stack giving the list of possible parameters that can range from a single property
        /// activated by a submit or a whole set of parameters
        /// </summary>
        protected Stack<UIParams> m_stackPushers = null;

        /// <summary>
        /// Stack depth
        /// </summary>
        protected uint m_uiStackDepth = 0;

        /// <summary>
        /// Master Default
        /// </summary>
        protected IPropertySource m_srcMasterDefault;

        #endregion
    }
}
