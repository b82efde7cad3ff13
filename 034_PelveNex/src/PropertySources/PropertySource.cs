/*
 * Keeps a set of properties indexed twice, by PropertyId in _dict and by name in _names, and
 * relays their value changes as ItemChanged when tracking is on. SetNoClone is the single
 * insertion point: the constructor, Create, Set, SetRange, Replace and Add all reach it.
 * SetNoClone, Remove and Clear together keep the two maps and the ValueChanged subscriptions in
 * step. Lookups that miss return the Property.Empty sentinel rather than null. The static
 * BuildXmlNode and LoadXMLNode write and read the Property_Source XML through each property's
 * ValueString, and loading ends with MakeV65CompatibleIfNeeded, which adds derived defaults for
 * properties the data lacks.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using PelveNex.Logger.Extension;

namespace PelveNex.PropertySources
{
    // Serializable Classs
    [Serializable()]
	[XmlInclude(typeof(Property))]
	public class PropertySource : IPropertySource, IEnumerable,IDisposable
	{
		/// <summary>
		/// Every stored property, keyed by id; Count and enumeration use this map.
		/// </summary>
		protected Dictionary<PropertyId, IProperty> _dict;
		/// <summary>
		/// Only the named properties, keyed by name and pointing at the same objects as _dict.
		/// </summary>
		protected Dictionary<string, IProperty> _names = new Dictionary<string, IProperty>();
        /// <summary>
        /// When true, every stored property has PropertyChanged attached to its ValueChanged event.
        /// </summary>
        protected bool m_bTrackingChanges=false;

        public PropertySource()
		{
			_dict = new Dictionary<PropertyId, IProperty>();
			_names = new Dictionary<string, IProperty>();
		}

		/// <summary>
		/// Adds each given property as it is, without cloning; SetNoClone skips null entries and
		/// refuses a name that is already used with another id.
		/// </summary>
		public PropertySource(params IProperty[] i_props)
		{
			_dict = new Dictionary<PropertyId, IProperty>();
			_names = new Dictionary<string, IProperty>();
			foreach (IProperty p in i_props)
			{
				SetNoClone(p);
			}
		}

        // =========================
        // Indexers
        // =========================

		public virtual IProperty this[PropertyId id]
		{
			get
			{
				// A miss, including a null id, returns the Property.Empty sentinel, so callers
				// test with == Property.Empty rather than against null.
				if (id != null
                       && _dict.ContainsKey(id))
				{
					return _dict[id];
				}
				return Property.Empty;
			}
		}

		public virtual IProperty this[String name]
		{
			get
			{
				// name must not be null, because Dictionary.ContainsKey throws
				// ArgumentNullException for a null key.
				if (_names.ContainsKey(name))
				{
					return _names[name];
				}
				return Property.Empty;
			}
		}

        // =======================
        // Public properties
        // =======================

		/// <summary>
		/// Get all the names of the properties in this array
		/// </summary>
		public string[] Names
		{
			get
			{
				// Returns a copy of the keys, so the caller may change the source while holding
				// the array; unnamed properties are absent.
				string[] result = new String[_names.Count];
				_names.Keys.CopyTo(result, 0);
				return result;
			}
		}

        public virtual int Count
        {
            get
            {
                return _dict.Count;
            }
        }

        // =========================
        // Public operations
        // =========================

		/// <param name="name"></param>
		/// <param name="type"></param>
		/// <returns>Created or existing property, null if can't create a new one</returns>
        public virtual IProperty Create(PropertyId id, string name, PropertyType type)
		{
			// Returns an existing property or creates one. A matching name returns the existing
			// property when its type and id agree and throws otherwise. An id already in use
			// without this name throws. Only after those checks is a new item made, and null comes
			// back only when SetNoClone refuses it.
			if (id == null
				&& name == null)
			{
				throw new Exception("The caller must provide a PropertyId or a name.");
			}
			if (id == null)
			{
				return Create(name, type);
			}
			if (name == null)
			{
				return Create(id, type);
			}
			if (_names.ContainsKey(name))
			{
				if (_names[name].Type != type)
				{
					throw new Exception(String.Format("Attempt to create property '{0}' that already exist with another type", name));
				}
				if (_names[name].Id.Equals(id) == false)
				{
					throw new Exception(String.Format("Attempt to create a property '{0}' that already exist with another PropertyId", name));
				}
				return _names[name];
			}
			if (_dict.ContainsKey(id))
			{
				throw new Exception(
					String.Format("Attempt to create a property '{0}' that already exist with another name", id));
			}

			IProperty result = CreateNewItem(id, name, type);
			if (!SetNoClone(result))
			{
				result = null;
			}
			return result;
		}
		
		/// <summary>
		/// Id-only variant: an existing id is returned when its type matches, whatever its name.
		/// </summary>
		public virtual IProperty Create(PropertyId id, PropertyType type)
		{
			if (_dict.ContainsKey(id))
			{
				if (_dict[id].Type != type)
				{
					throw new Exception("Attempt to create a property that already exist with another type");
				}
				return _dict[id];
			}
			IProperty result = CreateNewItem(id, type);
			if (!SetNoClone(result))
			{
				result = null;
			}
			return result;
		}
		
		/// <summary>
		/// Name-only variant: the new item gets an id built from the name by the Property
		/// constructor.
		/// </summary>
		public virtual IProperty Create(string name, PropertyType type)
		{
			if (_names.ContainsKey(name))
			{
                if (_names[name].Type != type)
				{
					throw new Exception("Attempt to create a property that already exist with another type");
				}
				return _names[name];
			}
			IProperty result = CreateNewItem(name, type);
			if (!SetNoClone(result))
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Factory hooks that let subclasses store their own IProperty type; each one returns a
		/// property holding PropertyValue.Empty.
		/// </summary>
		protected virtual IProperty CreateNewItem(PropertyId id, String name, PropertyType type)
		{
			return new Property(id, name, type);
		}

		protected virtual IProperty CreateNewItem(PropertyId id, PropertyType type)
		{
			return new Property(id, type);
		}

		protected virtual IProperty CreateNewItem(String name, PropertyType type)
		{
			return new Property(name, type);
		}

		//MOD_Add Methode added
		public void Add(Object anObject)
		{
			// XmlSerializer fills an IEnumerable collection through a public Add(object). Only
			// exact Property instances are accepted, while subclasses are logged and ignored, and
			// each one gets its id rebuilt from its name before it is stored without cloning.
			if(null != anObject)
			{
                if (anObject.GetType() == typeof(Property))
                {
                    ((Property)anObject).InitFromSerialize(((Property)anObject).Name, ((Property)anObject).Type);
                    this.SetNoClone(((Property)anObject));
                }
                else
                {
                    PelveNex.Logger.Extension.CommonLogExtension.Properties(PelveNex.Logger.Extension.Log.Helper).Debug("PropertySource.Add(...) paramètre 'object' de type inconnu");
                }
			}
			else
				PelveNex.Logger.Extension.CommonLogExtension.Properties(PelveNex.Logger.Extension.Log.Helper).Debug("PropertySource.Add(...) paramètre 'object' est null");
        }

        /// <summary>
        /// Stores prop itself, not a copy, so later changes to the caller's object show up here. An
        /// entry with the same name but a different id makes this return false; otherwise the entry
        /// matching by name, or failing that by id, is replaced.
        /// </summary>
        public virtual bool SetNoClone(IProperty prop)
        {
            if (prop == null)
            {
                return false;
            }
            IProperty toAdd = prop;
            IProperty toRemove = null;
            // find existing property to edit
            if (prop.Name != null && _names.ContainsKey(prop.Name))
            {
                toRemove = _names[prop.Name];
                if (!(prop.Id.Equals(toRemove.Id)))
                {
                    return false;
                }
            }
            else if (_dict.ContainsKey(prop.Id))
            {
                toRemove = _dict[prop.Id];
            }
            // On a type clash the existing id, name and type win and only the incoming value is
            // carried over. Storing a Double 2.0 over an existing Single named "A" yields a Single
            // "A" built from that value, or returns false if building it throws.
            if (toRemove != null && toRemove.Type != prop.Type)
            {
                string propertyName = prop.Name;
                if (string.IsNullOrEmpty(propertyName))
                    propertyName = prop.Id.ToString();
                PelveNex.Logger.Extension.CommonLogExtension.Properties(PelveNex.Logger.Extension.Log.Helper).Warn("Attempting to set {0} that already exist with another type", propertyName);
                try
                {
                    PropertyValue val = prop.Value;
                    toAdd = new Property(toRemove.Id, toRemove.Name, toRemove.Type, val);
                    PelveNex.Logger.Extension.CommonLogExtension.Properties(PelveNex.Logger.Extension.Log.Helper).Info("succesful cast"); 
                }
                catch
                {
                    PelveNex.Logger.Extension.CommonLogExtension.Properties(PelveNex.Logger.Extension.Log.Helper).Error("failed cast"); 
                    return false;
                }
            }
            if (toRemove != null)
            {
                // Removing first drops the old name entry and the tracking handler; without this
                // step, Dictionary.Add below would throw on the duplicate id.
                Remove(toRemove.Id);
            }
            _dict.Add(toAdd.Id, toAdd);
            // Unnamed properties live only in _dict, so the string indexer and Names cannot reach
            // them.
            if (toAdd.Name != null)
            {
                _names.Add(toAdd.Name, toAdd);
            }
            // New entries are hooked up here, so tracking stays complete without toggling
            // TrackPropertyChanges again.
            if (m_bTrackingChanges)
            {
                toAdd.ValueChanged += new PropertyValueChangeHandler(PropertyChanged);
            }
            return true;
        }
        public bool Set(IProperty prop)
         {
          return Set(prop, false);
         }

        public virtual bool Set(IProperty prop, bool i_bWithValueChanged)
        {
            // NB: setting the property's ValueChanged event might trigger
            // two dispatches of the same event because SetRange also dispatch the event

            if (prop == null
                || prop == Property.Empty)
            {
                return false;
            }
            IProperty toAdd = null;
            // Clones first, so the source holds an object separate from the caller's.
            // Property.Empty is refused, but Property.Undetermined is stored like any other
            // property.
            toAdd = prop.Clone(i_bWithValueChanged);
            if (!SetNoClone(toAdd))
            {
                toAdd = null;
            }
            return (toAdd != null);
        }

        public bool SetRangeUndo(IPropertySource i_src,
                            bool i_bTrim,
                            bool i_bCreateMissing,
                            IPropertySource i_srcUndo)
        {

            // Copies each property of i_src into this source and reports whether any was stored.
            // With i_bCreateMissing false, ids not already present are skipped. With i_bTrim,
            // sentinels and properties whose Value is null or Undetermined are skipped. Example:
            // this {A=1}, i_src {A=2, B=3}, no trim, no creation, undo source U: A becomes 2 and U
            // receives A=1, B is skipped, and the result is true.
            bool result = false;
            IProperty existingProp = null;
            foreach (IProperty prop in i_src)
            {
                existingProp = null;
                // The lookup is needed only to skip missing ids or to remember the entry that an
                // undo source must restore.
                if (i_srcUndo != null
                    || !i_bCreateMissing)
                {
                    if (_dict.ContainsKey(prop.Id))
                    {
                        if (i_srcUndo != null)
                        {
                            existingProp = _dict[prop.Id];
                        }
                    }
                    else if (!i_bCreateMissing)
                    {
                        continue;
                    }
                }
                if ((!i_bTrim
                     || (prop != null
                         && prop != Property.Empty
                         && prop != Property.Undetermined))
                    &&
                    (!i_bTrim
                     || (prop.Value != null
                         && prop.Value != PropertyValue.Undetermined))
                    )
                {
                    if (Set(prop, true))
                    {
                        // existingProp still holds the old value, because Set replaces the entry
                        // instead of changing it. The undo source gets its own clone of it, and
                        // only when the value actually changed.
                        if (existingProp != null
                            && existingProp != Property.Empty
                            && !existingProp.Value.Equals(prop.Value))
                        {
                            i_srcUndo.Set(existingProp, false);
                        }
                        result = true;
                    }
                }
            }
            return result;
        }

        public bool SetRange(IPropertySource i_src,
                             bool i_bTrim,
                             bool i_bCreateMissing)
		{
            return this.SetRangeUndo(i_src, i_bTrim, i_bCreateMissing, null);
		}

		/// <summary>
		/// Updates only a property that is already present by id and, if named, by name; new
		/// properties are refused. Handlers are copied onto the stored clone.
		/// </summary>
		public virtual bool Replace(IProperty prop)
		{
			if (prop.Name != null && !_names.ContainsKey(prop.Name))
			{
				return false;
			}
			if (!_dict.ContainsKey(prop.Id))
			{
				return false;
			}
			return Set(prop, true);
		}

		/// <summary>
		/// Clears the name entry and detaches the tracking handler before dropping the id, so both
		/// maps and the subscriptions stay consistent.
		/// </summary>
		public virtual bool Remove(PropertyId id)
		{
			bool bSuccess = false;
			if (_dict.ContainsKey(id))
			{
				IProperty prop = _dict[id];
				if (prop.Name != null)
				{
					_names.Remove(prop.Name);
				}
				if (m_bTrackingChanges)
				{
					prop.ValueChanged -= PropertyChanged;
				}
				bSuccess = _dict.Remove(id);
			}
			return bSuccess;
		}

		/// <summary>
		/// Resolves the name to its id, so every removal goes through the single id-based path.
		/// </summary>
		public virtual bool Remove(string name)
		{
			if (name == null)
			{
				return false;
			}
			if (!_names.ContainsKey(name))
			{
				return false;
			}
			IProperty prop = _names[name];
			if (prop == null)
			{
				return false;
			}

			return Remove(prop.Id);
		}

		public virtual bool Trim()
		{
			bool bOk = false;
			// Ids are gathered first and removed afterwards, because removing from _dict while
			// enumerating its values makes the enumerator throw. Entries that are the Empty or
			// Undetermined sentinels, or whose Value is PropertyValue.Remove (such as
			// RemovedProperty), are removed.
			List<PropertyId> lTmpToRemoveIds = new List<PropertyId>();
			foreach (IProperty prop in this)
			{
				if (prop == null)
				{
					lTmpToRemoveIds.Add(prop.Id);
				}
				else if (prop == Property.Empty)
				{
					lTmpToRemoveIds.Add(prop.Id);
				}
				else if (prop == Property.Undetermined)
				{
					lTmpToRemoveIds.Add(prop.Id);
				}
				else if (prop.Value == PropertyValue.Remove)
				{
                    lTmpToRemoveIds.Add(prop.Id);
				}
			}
			foreach (PropertyId i_idToRemove in lTmpToRemoveIds)
				if (Remove(i_idToRemove))
					bOk = true;
			return bOk;
		}

		public virtual void Clear()
		{
			_names.Clear();
            // Handlers are detached while _dict still lists the properties, so cleared properties
            // stop raising ItemChanged here.
            if (m_bTrackingChanges)
            {
    			foreach (IProperty prop in _dict.Values)
                {
                    prop.ValueChanged -= PropertyChanged;
                }
			}
			_dict.Clear();
		}

		/// <summary>
		/// Always IntPtr.Zero in this class.
		/// </summary>
		public virtual IntPtr Source
		{
			get { return IntPtr.Zero; }
		}

		// ==========================
		// Events
		// ==========================

		public event PropertySourceItemChangedHandler ItemChanged;

		protected virtual void OnItemChanged(PropertySourceItemChangedEventArgs e)
		{
			if (ItemChanged != null)
			{
				ItemChanged(this, e);
			}
		}

		/// <summary>
		/// Relays a property's ValueChanged as ItemChanged, carrying the property and the original
		/// change args.
		/// </summary>
		protected virtual void PropertyChanged(object prop, PropertyValueChangeEventArgs e)
		{
            PropertySourceItemChangedEventArgs args
                = new PropertySourceItemChangedEventArgs((IProperty)prop, e);
            OnItemChanged(args);
        }

		/// <summary>
		/// Write-only switch. An unchanged value returns early, so handlers are never attached
		/// twice; after that, SetNoClone, Remove and Clear keep the subscriptions in step.
		/// </summary>
		public bool TrackPropertyChanges
		{
			set
			{
				if (m_bTrackingChanges == value)
				{
					return;
				}
				m_bTrackingChanges = value;
				if (m_bTrackingChanges)
				{
                    foreach (IProperty prop in _dict.Values)
                    {
                        prop.ValueChanged += PropertyChanged;
				    }
				}
				else
                {
                    foreach (IProperty prop in _dict.Values)
                    {
                        prop.ValueChanged -= PropertyChanged;
				    }
                }
			}
		}

		public virtual IEnumerator GetEnumerator()
		{
			// Enumerates every property, named or not, in dictionary order; GetNameEnumerator
			// covers only the named ones.
			return _dict.Values.GetEnumerator();
		}
		public virtual IEnumerator GetNameEnumerator()
		{
			return _names.Values.GetEnumerator();
		}

		/// <summary>
		/// Fills a plain PropertySource through Set, so each property is cloned. Tracking state and
		/// ItemChanged subscribers are not carried over, and a subclass gets a base PropertySource
		/// back.
		/// </summary>
		public virtual IPropertySource Clone(bool i_bWithValueChanged)
		{
			PropertySource lResult = new PropertySource();
			foreach (IProperty prop in _dict.Values)
			{
				lResult.Set(prop, i_bWithValueChanged);
			}
			return lResult;
		}

		// ====================
		// IDisposable Members
		// ====================
		private Boolean _isDisposed = false;
		public bool IsDisposed { get { return _isDisposed; } }

		/// <summary>
		/// Disposal only sets IsDisposed; SuppressFinalize keeps the finalizer from running after
		/// an explicit call.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		~PropertySource()
		{
			this.Dispose(false);
		}

		protected virtual void Dispose(Boolean disposing)
		{
			this._isDisposed = true;
		}

        /// <summary>
        /// Writes one Property element per named property under a Property_Source element, for
        /// example &lt;Property Name="X" Type="Single"&gt;1.5&lt;/Property&gt;, with ValueString as
        /// the text; unnamed properties are left out. Every item must be a Property, because the
        /// foreach casts to it. The node is created by io_doc but not appended to it.
        /// </summary>
        public static XmlNode BuildXmlNode(PropertySource i_src, ref XmlDocument io_doc)
        {
            if (i_src == null
                || io_doc == null)
                return null;

            // special case for "Lighting.PreserveShadowPercentage" and "Lighting.PreserveShadow"
            if (i_src["Lighting.PreserveShadowPercentage"] != Property.Empty)// Just to be sure that the Lighting.PreserveShadowPercentage has effectively been initialized (case of Standard & backup properies)
            {
                // Derives the Boolean "Lighting.PreserveShadow" from the percentage before writing
                // and adds it to i_src when missing, so the source itself is changed: 75 gives
                // true and 50 gives false. MakeV65CompatibleIfNeeded maps the other way, true to
                // 100 and false to 0.
                IProperty tmpDProp;
                if (i_src["Lighting.PreserveShadow"] == Property.Empty)
                {
                    tmpDProp = new Property("Lighting.PreserveShadow", PropertyType.Boolean);
                    // Add(object) stores this very object, so setting its Value below updates the
                    // entry held in i_src.
                    i_src.Add(tmpDProp);
                }
                else
                    tmpDProp = i_src["Lighting.PreserveShadow"];
                // check preserve shadows for lighting
                if ((float)i_src["Lighting.PreserveShadowPercentage"].Value > 50)
                    tmpDProp.Value = (PropertyValue)true;
                else
                    tmpDProp.Value = (PropertyValue)false;
            }
            XmlNode aResult = null;
            XmlElement aPropSrcEl = io_doc.CreateElement("Property_Source");
            aResult = aPropSrcEl;
            XmlElement aPropEl = null;
            foreach (Property prop in i_src)
            {
                if (prop.Name != null)
                {
                    aPropEl = io_doc.CreateElement("Property");
                    aPropEl.SetAttribute("Name", prop.Name);
                    aPropEl.SetAttribute("Type", prop.Type.ToString());
                    aPropEl.InnerText = prop.ValueString;
                    aPropSrcEl.AppendChild(aPropEl);
                    aPropEl = null;
                }
            }
            return aResult;
        }

        /// <summary>
        /// Reads both the layout that BuildXmlNode writes (Name attribute, value as element text)
        /// and the XmlSerializer layout of Property (Named attribute, ValueString child). Returns
        /// false for a null argument or any other root name, and returns true for a root with no
        /// children without running the compatibility step.
        /// </summary>
        public static Boolean LoadXMLNode(XmlNode i_node, ref PropertySource io_src, ref Boolean hasBeenModified)
        {
            if (i_node == null
                || io_src == null)
                return false;

            if (String.Compare(i_node.Name, "Property_Source", true) != 0
               && String.Compare(i_node.Name, "ArrayOfAnyType", true) != 0)
                return false;

            if (!i_node.HasChildNodes)
                return true;

            // For each property element
            foreach (XmlNode node in i_node)
            {
                // Any exception for one child, such as Type text that Enum.Parse does not know or
                // a non-element child with no attributes, is swallowed, and only that child is
                // skipped.
                try
                {
                    string name = null;
                    PropertyType type = PropertyType.Undefined;
                    string valueString = null;

                    // Get a list of its attributes
                    XmlAttribute tmpAttr = null;
                    XmlAttributeCollection attributes = node.Attributes;

                    // Name
                    tmpAttr = attributes["Name"];
                    if (tmpAttr == null)
                    {
                        tmpAttr = attributes["Named"];
                    }
                    if (tmpAttr != null)
                        name = tmpAttr.Value;
                    else
                        continue;
                    tmpAttr = null;

                    // Type
                    tmpAttr = attributes["Type"];
                    if (tmpAttr != null)
                        type = (PropertyType)Enum.Parse(typeof(PropertyType),
                                                        tmpAttr.Value);
                    else
                        continue;
                    tmpAttr = null;

                    // Value
                    valueString = null;
                    if (node.HasChildNodes)
                    {
                        // The ValueString child wins; otherwise the whole element text is used.
                        XmlNode tmpNode = node["ValueString"];
                        if (tmpNode != null)
                            valueString = tmpNode.InnerText;
                    }
                    if (valueString == null)
                        valueString = node.InnerText;

                    if (valueString == null)
                        continue;

                    // Make the new corresponding property
                    Property prop = new Property(name, type);
                    prop.ValueString = valueString;
                    // SetNoClone replaces an existing entry with the same name, so a later
                    // duplicate element overrides an earlier one.
                    io_src.SetNoClone(prop);
                    prop = null;
                }
                catch
				{}
			}

			// this method is here to deal with previous dpp file version in order to keep a retrocompatibility
			return MakeV65CompatibleIfNeeded(ref io_src, ref hasBeenModified);
		}

        /// <summary>
        /// Adds derived properties that a loaded source lacks and sets o_hasBeenModified when it
        /// adds any; it returns false only for a null source. Each block runs only when its key
        /// property is present and its target is missing, so a second call adds nothing.
        /// </summary>
        public static bool MakeV65CompatibleIfNeeded(ref PropertySource io_src, ref bool o_hasBeenModified)
        {
            o_hasBeenModified = false;
            if (io_src == null)
                return false;

            // With "Lighting.Active" present but no percentage, the percentage and its Auto flag
            // come from "Lighting.PreserveShadow": true gives 100 and True, while false or missing
            // gives 0 and False.
            if (io_src["Lighting.Active"] != Property.Empty
                    && io_src["Lighting.PreserveShadowPercentage"] == Property.Empty
                    )
                    {// we have V6.3/V6.4/v6.5 dpp
                        // adding "Lighting.PreserveShadowPercentage" and "Lighting.PreserveShadowPercentage.Auto"
                        Property tmpLightPrsPercentage = new Property("Lighting.PreserveShadowPercentage", PropertyType.Single);
                        Property tmpPropAuto = new Property("Lighting.PreserveShadowPercentage.Auto", PropertyType.Boolean);
                        // check preserve shadows for lighting
                        if (io_src["Lighting.PreserveShadow"] != Property.Empty
                                // ici on considère que, si "Lighting.PreserveShadow" n'est pas dans le dpp alors on désactive PreserveShadow
                            && (bool)io_src["Lighting.PreserveShadow"].Value) 
                        {
                            tmpLightPrsPercentage.ValueString = "100";
                            tmpPropAuto.ValueString = "True";
                        }
                        else
                        {
                            tmpLightPrsPercentage.ValueString = "0";
                            tmpPropAuto.ValueString = "False";
                        }
                        io_src.SetNoClone(tmpLightPrsPercentage);
                        io_src.SetNoClone(tmpPropAuto);
                        o_hasBeenModified = true;
                    }

            // When "Denoise.Active" is present, each missing Denoise property is added on its own
            // with a fixed default: intensity 100 with Auto True, and RemoveColorMoire False.
            if (io_src["Denoise.Active"] != Property.Empty)
            {// we have a V6.5 dpp
				// adding "Denoise.LuminanceContrastDenoiseIntensity" and "Denoise.LuminanceContrastDenoiseIntensity.Auto"
				if (io_src["Denoise.LuminanceContrastDenoiseIntensity"] == Property.Empty)
				{
					Property tmpNoiseRedLMInt = new Property("Denoise.LuminanceContrastDenoiseIntensity", PropertyType.Single);
					Property tmpPropAuto = new Property("Denoise.LuminanceContrastDenoiseIntensity.Auto", PropertyType.Boolean);
                    tmpNoiseRedLMInt.ValueString = "100";
                    tmpPropAuto.ValueString = "True";
					io_src.SetNoClone(tmpNoiseRedLMInt);
					io_src.SetNoClone(tmpPropAuto);
                    o_hasBeenModified = true;
				}
				// adding "Denoise.RemoveColorMoire"
				if (io_src["Denoise.RemoveColorMoire"] == Property.Empty)
				{
					Property tmpNoiseRedRR = new Property("Denoise.RemoveColorMoire", PropertyType.Boolean);
					tmpNoiseRedRR.ValueString = "False";
					io_src.SetNoClone(tmpNoiseRedRR);
                    o_hasBeenModified = true;
				}
			}
            return true;
        }
	}
}
