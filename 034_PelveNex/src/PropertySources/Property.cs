/*
 * Holds one typed, named value keyed by a PropertyId and raises ValueChanged when that value
 * changes. The constructors funnel into Init, which infers a PropertyType from the data when none
 * is given. Init stores the value through the Value setter, so every write, the first one
 * included, passes through SetValueNotify's compare-then-notify step. ValueString turns the value
 * into en-US text and back, with ';' between array items, for the XML form that PropertySource
 * reads and writes. The shared Empty and Undetermined instances act as sentinels compared by
 * reference, and RemovedProperty marks an entry for removal.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using PelveNex.Logger.Extension;

namespace PelveNex.PropertySources
{
	public class Property : IProperty
	{
		/// <summary>
		/// Sentinel returned by PropertySource lookups that miss; callers compare against it by
		/// reference. It is built from PropertyValue.Empty, so Init gives it type Undefined.
		/// </summary>
		public static readonly Property Empty = new Property("Property.Empty", PropertyValue.Empty);
		/// <summary>
		/// Second sentinel, built from PropertyValue.Undetermined; its Value getter always reports
		/// PropertyValue.Undetermined, and SetRange with trimming skips it.
		/// </summary>
		public static readonly Property Undetermined = new Property("Property.Undetermined", PropertyValue.Undetermined);

		protected PropertyId _id;
		protected String _name;
		protected PropertyType _type;
		protected PropertyValue _value;

		/// <summary>
		/// True only while the object-data constructor runs Init, so SetValueNotify stores that
		/// initial value without raising ValueChanged.
		/// </summary>
		private bool _isInsideConstructor = false;

        // A static instance of CultureInfo to use when parsing PropertyValues/.
        private static readonly CultureInfo ci = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

		// ======================================
        // Constructors
        // ======================================
		public Property()
		{
		}

		/// <summary>
		/// Copies id, name and type, and passes the old value through the id/name/type/object
		/// constructor, which wraps it in a new PropertyValue; ValueChanged handlers are not copied
		/// (Clone does that when asked).
		/// </summary>
		public Property(Property property)
			: this(property._id, property._name, property._type, property._value)
		{
		}

        /// <summary>
        /// Infers the type from the data. A PropertyValue is unwrapped first, except the Empty and
        /// Undetermined values, which are kept as they are with type Undefined.
        /// </summary>
        public Property(PropertyId id, string name, object data)
		{
			_isInsideConstructor = true;
			Init(id, name, data);
			_isInsideConstructor = false;
		}

        public Property(PropertyId id, object data)
			: this(id, null, data)
		{}

        public Property(string name, object data)
			: this(PropertyId.FromString(name), name, data)
		{}

        /// <summary>
        /// Starts with PropertyValue.Empty; the given type is kept even though no value backs it
        /// yet.
        /// </summary>
        public Property(PropertyId id, string name, PropertyType type)
		{
			Init(id, name, type, PropertyValue.Empty);
        }

        public Property(PropertyId id, PropertyType type)
			: this(id, null, type)
		{}

        public Property(string name, PropertyType type)
			: this(PropertyId.FromString(name), name, type)
		{}

        public Property(PropertyId id, string name, PropertyType type, object data)
		{
			Init(id, name, type, new PropertyValue(data));
        }

        public Property(PropertyId id, PropertyType type, object data)
			: this(id, null, type, data)
		{}

        public Property(string name, PropertyType type, object data)
			: this(PropertyId.FromString(name), name, type, data)
		{}

        public Property(string name, PropertyType type, PropertyValue data)
		{
			Init(PropertyId.FromString(name), name, type, data);
        }

		//MOD_Constructors added
		public void InitFromSerialize(string name, PropertyType type)
		{
            // Rebuilds the id from the name and reruns Init with the current value. XML
            // deserialization sets only Name and Type, and Id has no setter, so PropertySource.Add
            // calls this before storing the item.
            Init(PropertyId.FromString(name), name, type, _value);
		}

        /// <summary>
        /// Maps the CLR type code of the data, or of element 0 for an array, to a PropertyType: 5
        /// gives SignedLong, new float[]{1f, 2f} gives Single, and a DateTime gives Unknown.
        /// Strings map to ASCII, not WideString.
        /// </summary>
        private PropertyType GetPropertyTypeFromObject(object data)
		{
			Type ty = data.GetType();
			if (ty.IsArray)
			{
				ty = ((Array)data).GetValue(0).GetType();
			}
			switch (System.Type.GetTypeCode(ty))
			{
				case TypeCode.Byte:
					return PropertyType.UnsignedChar;
				case TypeCode.SByte:
					return PropertyType.SignedChar;
				case TypeCode.UInt16:
					return PropertyType.UnsignedShort;
				case TypeCode.Int16:
					return PropertyType.SignedShort;
				case TypeCode.UInt32:
					return PropertyType.UnsignedLong;
				case TypeCode.Int32:
					return PropertyType.SignedLong;
				case TypeCode.Single:
					return PropertyType.Single;
				case TypeCode.Double:
					return PropertyType.Double;
				case TypeCode.String:
					return PropertyType.ASCII;
				case TypeCode.Boolean:
					return PropertyType.Boolean;
				default:
					return PropertyType.Unknown;
			}
		}

		private void Init(PropertyId id, String name, object data)
		{
			if (data is PropertyValue)
			{
				if (data == PropertyValue.Empty
					|| data == PropertyValue.Undetermined)
				{
					_id = id;
					_name = name;
					_type = PropertyType.Undefined;
					_value = (PropertyValue)data;
					return;
				}
				// Unwraps to the underlying object so its CLR type can drive
				// GetPropertyTypeFromObject; a PropertyValue holding null becomes an empty
				// property of type Undefined.
				data = ((PropertyValue)data).ToObject();
				if (data == null)
				{
					Init(id, name, PropertyType.Undefined, PropertyValue.Empty);
					return;
				}
			}
			PropertyType type = GetPropertyTypeFromObject(data);
			if (type == PropertyType.Undefined)
			{
				throw new InvalidCastException("Invalid type for Property creation (" + data.GetType().ToString() + ")");
			}
			Init(id, name, type, new PropertyValue(data));
		}

		private void Init(PropertyId id, string name, PropertyType type, PropertyValue data)
		{
			_id = id;
			_name = name;
			_type = type;
			// Goes through the Value setter rather than _value, so the first value is compared and
			// stored by SetValueNotify exactly like any later change.
			Value = data;
		}

		// =========================
		// Public properties
		// =========================
		public PropertyId Id
		{
			get{ return _id; }
		}

		/// <summary>
		/// The XML attribute is called Named; PropertySource.LoadXMLNode accepts both Name and
		/// Named, so either layout loads.
		/// </summary>
		[XmlAttribute("Named")]
		public virtual string Name
		{
			get{ return _name; }
			set{ _name = value; }
		}

		[XmlAttribute("Type")]
		public PropertyType Type
		{
			get{ return _type; }
			set{ _type = value; }
		}

		/// <summary>
		/// Trims the whole string, then splits and drops empty pieces: " 1;;2 " gives ["1", "2"],
		/// and "   " gives an empty array. The pieces themselves are not trimmed.
		/// </summary>
		private string[] GetStringArrayFromString(string anInputString, char[] aSplitParamArray)
		{
			// Remove spaces at the beginning an end of strings
			string lVerifiedInput = anInputString.Trim();
			string[] lTmpArray;
			// Get string values from input
			lTmpArray = lVerifiedInput.Split(aSplitParamArray, StringSplitOptions.RemoveEmptyEntries);
			return lTmpArray;
		}

		
        /// <summary>
        /// Text form of the value. The getter formats it with the en-US culture; the setter parses
        /// according to the current Type, so Type must be set before ValueString is assigned, which
        /// is why LoadXMLNode builds the property with its type first.
        /// </summary>
        [XmlElement("ValueString", IsNullable = false)]//returns a xml tag [ValueString]11.220[/ValueString]
		public string ValueString
		{
			get
			{
				string tmpString = null;
                if (Value != null)
                {
                    // Any comma becomes a dot ("1,5" reads back as "1.5"), and NUL characters,
                    // which XML text cannot hold, become spaces.
                    tmpString = Convert.ToString(Value, ci);
				    //Replace "," per "."
				    tmpString = tmpString.Replace(',', '.');
				    //Replace "\0" per " "
				    tmpString = tmpString.Replace("\0", " ");
                }
                else
                {
                    PelveNex.Logger.Extension.CommonLogExtension.Properties(PelveNex.Logger.Extension.Log.Helper).Debug("Property.ValueString(Get) Value == null");
                }
				// Null only if an override of Value returns null; the base getter never does.
				return tmpString;
			}
			set
			{
                // Any conversion failure is logged with the name, the text and the type, then
                // swallowed, leaving Value as it was; callers such as LoadXMLNode therefore never
                // see an exception for bad text.
                try
                {
                    // Empty text or the literal "Empty" is kept as text for the string types and
                    // becomes PropertyValue.Empty for every other type, before any parsing is
                    // tried.
                    if (value == String.Empty || value=="Empty")
                    {
                        switch (Type)
                        {
                            case PropertyType.ASCII:
                            case PropertyType.WideString:
                                Value = new PropertyValue(value);
                                break;
                            default:
                                Value = PropertyValue.Empty;
                                break;
                        }
                        return;
                    }
                    switch (Type)
                    {
                        case PropertyType.ASCII:
                        case PropertyType.WideString:
                            Value = new PropertyValue(value);
                            break;
                        case PropertyType.Boolean:
                            List<bool> tmpBoolArr = new List<bool>();
                            // Each ';' piece is parsed as a bool, then as an integer where
                            // non-zero means true; anything else is false. "true;0;7" gives [true,
                            // false, true], and "yes" gives false.
                            string[] lBoolSTRArray = GetStringArrayFromString(value, new char[] { ';' });
                            for (int i = 0; i < lBoolSTRArray.Length; i++)
                            {
                                bool tmpBool = false;
                                if (!Boolean.TryParse(lBoolSTRArray[i], out tmpBool))
                                {
                                    // Replace value if input is an int
                                    int tmpInt = 0;
                                    if (!Int32.TryParse(lBoolSTRArray[i], out tmpInt))
                                        tmpBool = false;
                                    else if (tmpInt == 0)
                                        tmpBool = false;
                                    else
                                        tmpBool = true;
                                }
                                tmpBoolArr.Add(tmpBool);
                            }
                            // Several pieces store an array and one piece stores a scalar. No
                            // pieces, when the text holds only separators or blanks, leaves Value
                            // unchanged. The same rule holds for the other list types below.
                            if (tmpBoolArr.Count > 1)
                                Value = new PropertyValue(tmpBoolArr.ToArray());
                            else if (tmpBoolArr.Count == 1)
                                Value = new PropertyValue(tmpBoolArr[0]);
                            break;
                        case PropertyType.Double:
                            List<double> tmpDbLArr = new List<double>();
                            string[] lDblSTRArray = GetStringArrayFromString(value, new char[] { ';' });
                            for (int i = 0; i < lDblSTRArray.Length; i++)
                            {
                                // Parsed with en-US rules, so "1.5;2" gives double[] {1.5, 2.0}; a
                                // malformed piece throws, and the catch keeps the previous Value.
                                tmpDbLArr.Add(Convert.ToDouble(lDblSTRArray[i], ci));
                            }
                            if (tmpDbLArr.Count > 1)
                                Value = new PropertyValue(tmpDbLArr.ToArray());
                            else if (tmpDbLArr.Count == 1)
                                Value = new PropertyValue(tmpDbLArr[0]);
                            break;
                        case PropertyType.SignedChar:
                            Value = new PropertyValue(Convert.ToSByte(value, ci));
                            break;
                        case PropertyType.SignedLong:
                            Value = new PropertyValue(Convert.ToInt32(value, ci));
                            break;
                        case PropertyType.SignedRational:
                            //not managed yet...
                            PelveNex.Logger.Extension.CommonLogExtension.Properties(PelveNex.Logger.Extension.Log.Helper).Debug("Property.ValueString(Set) pas traité: " + Type);
                            break;
                        case PropertyType.SignedShort:
                            // SignedShort text is read with ToInt32, so the stored object is an
                            // Int32.
                            Value = new PropertyValue(Convert.ToInt32(value, ci));
                            break;
                        case PropertyType.Single:
                            List<float> tmpFloatArr = new List<float>();
                            string[] lFltSTRArray = GetStringArrayFromString(value, new char[] { ';' });
                            for (int i = 0; i < lFltSTRArray.Length; i++)
                            {
                                tmpFloatArr.Add(Convert.ToSingle(lFltSTRArray[i], ci));
                            }
                            if (tmpFloatArr.Count > 1)
                                Value = new PropertyValue(tmpFloatArr.ToArray());
                            else if (tmpFloatArr.Count == 1)
                                Value = new PropertyValue(tmpFloatArr[0]);
                            break;
                        case PropertyType.Undefined:
                            PelveNex.Logger.Extension.CommonLogExtension.Properties(PelveNex.Logger.Extension.Log.Helper).Debug("Property.ValueString(Set) Unknown: ");
                            // Undefined and Unknown keep the raw text as a string value.
                            Value = new PropertyValue(value);
                            break;
                        case PropertyType.Unknown:
                            PelveNex.Logger.Extension.CommonLogExtension.Properties(PelveNex.Logger.Extension.Log.Helper).Debug("Property.ValueString(Set) Unknown: ");
                            Value = new PropertyValue(value);
                            break;
                        case PropertyType.UnsignedChar:
                            Value = new PropertyValue(Convert.ToByte(value, ci));
                            break;
                        case PropertyType.UnsignedLong:
                            List<UInt32> tmpArr = new List<UInt32>();
                            string[] lUlSTRArray = GetStringArrayFromString(value, new char[] { ';' });
                            for (int i = 0; i < lUlSTRArray.Length; i++)
                            {
                                Boolean tmpBln = false;
                                // On vérifie si la valeur est un boolean pour la transformer ensuite
                                if (Boolean.TryParse(lUlSTRArray[i], out tmpBln))
                                {
                                    // Boolean text is turned into 1 or 0 first, so "True;5" gives
                                    // uint[] {1, 5}; a negative piece overflows ToUInt32 and ends
                                    // in the catch.
                                    lUlSTRArray[i] = (Convert.ToInt32(tmpBln)).ToString();
                                }
                                tmpArr.Add(Convert.ToUInt32(lUlSTRArray[i], ci));
                            }
                            if (tmpArr.Count > 1)
                                Value = new PropertyValue(tmpArr.ToArray());
                            else if (tmpArr.Count == 1)
                                Value = new PropertyValue(tmpArr[0]);
                            break;
                        case PropertyType.UnsignedRational:
                            List<UnsignedRational> tmpUnsgRatArr = new List<UnsignedRational>();
                            string[] lRaRaySTRArray = GetStringArrayFromString(value, new char[] { ';' });
                            for (int i = 0; i < lRaRaySTRArray.Length; i++)
                            {
                                // Each piece is handed to the UnsignedRational string constructor,
                                // which defines the format it accepts.
                                tmpUnsgRatArr.Add(new UnsignedRational(lRaRaySTRArray[i]));
                            }
                            if (tmpUnsgRatArr.Count > 1)
                                Value = new PropertyValue(tmpUnsgRatArr.ToArray());
                            else if (tmpUnsgRatArr.Count == 1)
                                Value = new PropertyValue(tmpUnsgRatArr[0]);
                            break;
                        case PropertyType.UnsignedShort:
                            Value = new PropertyValue(Convert.ToUInt32(value, ci));
                            break;
                        default:
                            PelveNex.Logger.Extension.CommonLogExtension.Properties(PelveNex.Logger.Extension.Log.Helper).Warn("Property.ValueString(Set) pas traité: " + Type);
                            Value = new PropertyValue(value);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    //to continue 
                    PelveNex.Logger.Extension.CommonLogExtension.Properties(PelveNex.Logger.Extension.Log.Helper).Error(ex, "Unable to convert property '{0}' with value '{1}' to type '{2}'", Name, value, Type);
                }
			}
		}

		// ======= Value properties
		protected void SetValueNotify(PropertyValue i_value, bool i_bNotifyRequired)
		{
			// Changes only when the new value differs: null to null is no change, otherwise
			// PropertyValue.CompareTo decides. What gets stored is a new PropertyValue built from
			// i_value, not the caller's instance.
			bool ok = false;
			if (_value == null)
				ok = (i_value != null);
			else
				ok = (_value.CompareTo(i_value) != 0);
			if (ok)
			{
				PropertyValue NewValue
					= (i_value == null) ? null : new PropertyValue(i_value);

				if (i_bNotifyRequired)
				{
					// The event carries a member-wise clone taken before _value is replaced, so
					// handlers see the old state in the args and the new state on the sender.
					PropertyValueChangeEventArgs args
						= new PropertyValueChangeEventArgs((Property)this.MemberwiseClone());
					_value = NewValue;
					// Suppressed during the object-data constructor; the other constructors still
					// call OnValueChanged, which does nothing while no handler is attached.
					if (!_isInsideConstructor)
					{
						OnValueChanged(args);
					}
				}
				else
				{
					_value = NewValue;
				}
			}
		}

		[XmlIgnore]
		public virtual PropertyValue Value
		{
			get
			{
				// The sentinels always report their own PropertyValue, whatever _value holds.
				if (this == Empty)
					return PropertyValue.Empty;
				if (this == Undetermined)
					return PropertyValue.Undetermined;

				// A missing value, or one wrapping null, reads as PropertyValue.Empty, so this
				// getter never returns null.
				if (_value == null)
					return PropertyValue.Empty;
				if (_value == PropertyValue.Empty)
					return _value;
				if (_value == PropertyValue.Undetermined)
					return _value;
				if (_value.ToObject() == null)
					return PropertyValue.Empty;
				return _value;
			}
			set
			{
                SetValueNotify(value, true);
            }
        }

		/// <summary>
		/// Stores a changed value without raising ValueChanged, so PropertySources that track
		/// changes are not told either.
		/// </summary>
		public virtual void SetValueQuiet(PropertyValue i_value)
		{
			SetValueNotify(i_value, false);
		}

		// ========================
		// Public operations
		// ========================
		public virtual IProperty Clone(bool i_bWithValueChanged)
		{
			// The copy constructor leaves the clone with no handlers. When asked, the clone gets
			// the same delegate list; later subscriptions on either object stay separate because
			// delegates are immutable.
			Property property = new Property(this);
			if (i_bWithValueChanged)
			{
				property._ValueChanged = this._ValueChanged;
			}
			return property;
		}

		// ==========================
		// Events
		// ==========================
		private PropertyValueChangeHandler _ValueChanged;
		public event PropertyValueChangeHandler ValueChanged
		{
			add
			{
				// Subscriptions on the shared Empty sentinel are dropped, so it never collects
				// handlers from unrelated owners.
				if (this == Empty)
					return;
				_ValueChanged += value;
			}
			remove
			{
				if (this == Empty)
					return;
				_ValueChanged -= value;
			}
		}

		protected virtual void OnValueChanged(PropertyValueChangeEventArgs e)
		{
			if (_ValueChanged != null)
			{
				_ValueChanged(this, e);
			}
		}

		// =================================
		// Overriding standard functions
		// =================================
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			// obj must be a Property, since any other type makes this cast throw. Name is not
			// compared, so two properties that differ only by name are equal.
			Property lPropParam = (Property)obj;
			if (this == Empty)
				return lPropParam == Empty;
			if (this == Undetermined)
				return lPropParam == Undetermined;

			if (_id.Equals(lPropParam._id) == false)
			{
				return false;
			}
			if (_type.Equals(lPropParam._type) == false)
			{
				return false;
			}
			return (this._value.CompareTo(lPropParam._value) == 0);
		}

		/// <summary>
		/// Combines the same fields that Equals compares (id, type and value), so equal properties
		/// hash alike as long as PropertyValue's hash agrees with its CompareTo.
		/// </summary>
		public override int GetHashCode()
		{
			int hi = _id.GetHashCode();
			int ht = _type.GetHashCode();
			int hv = _value.GetHashCode();
			return (hi ^ ht ^ hv);
		}

		/// <summary>
		/// Gives "Name: value" when the property is named and the value text alone otherwise; it
		/// reads Value, so sentinels print their PropertyValue.
		/// </summary>
		public override string ToString()
		{
			String s = "";
			if (Name != null && Name != string.Empty)
			{
				s = string.Format("{0}: {1}", Name, Value);
			}
			else
			{
				s = Value.ToString();
			}
			return s;
		}
	}

	/// <summary>
	/// Marker for a deleted entry: Value always reads PropertyValue.Remove and writes are ignored,
	/// so PropertySource.Trim removes it.
	/// </summary>
	public class RemovedProperty : Property
	{
		public RemovedProperty(Property i_propSrc)
			: base(i_propSrc)
		{}

		/// <summary>
		/// Overridden so that cloning, for example in PropertySource.Set, keeps the marker type
		/// instead of producing a plain Property.
		/// </summary>
		public override IProperty Clone(bool i_bWithValueChanged)
		{
			return new RemovedProperty(this);
		}

		public override PropertyValue Value
		{
			get { return PropertyValue.Remove; }
			set { }
		}
	}
}
