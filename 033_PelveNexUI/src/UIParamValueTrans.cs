/*
 * Adds a display conversion on top of the value parameters. On reads, ValueTrans runs the
 * inherited Value through an IValueConverter with a stored parameter, and on writes it uses
 * ConvertBack, so bound controls can show a transformed scale while the property keeps the raw
 * number. Two classes share the same logic: one derives from UIParamsValue and one from
 * UIParamsValueAuto. Each raises a ValueTrans change after the base update so bindings refresh the
 * converted view too.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.ComponentModel;

using PelveNex.PropertySources;

namespace PelveNex.UI
{
    /// <summary>
    /// Class deriving from UIParamsValue that has a converter in order to permit the display in a given way.
    /// </summary>
    public class UIParamValueTrans : UIParamsValue
    {
        public UIParamValueTrans(UIParamToCorrPropertyMapper i_mapper, string i_idValue, PropertyType i_type, IValueConverter i_conv, object i_paramconv)
            : base(i_mapper, i_idValue, i_type)
        {
            m_converter = i_conv;
            m_paramconv = i_paramconv;
        }

        /// <summary>
        /// Passes straight through to the base. ValueTrans reads and writes through this property,
        /// so overriding it changes both.
        /// </summary>
        public override LANDEZATrackValue Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                base.Value = value;
            }
        }

        public virtual LANDEZATrackValue ValueTrans
        {
            get
            {
                // Without a converter, ValueTrans is exactly Value, with no new wrapper built.
                if (m_converter == null)
                {
                    return Value;
                }
                LANDEZATrackValue ret = new LANDEZATrackValue(Value);
                // Only the Value field is converted, targeting double with a null culture. The
                // converter must return a boxed double or the unboxing cast throws
                // InvalidCastException. For example, a converter multiplying by a parameter of 100
                // turns 0.5 into 50.
                ret.Value = (double)m_converter.Convert(ret.Value, typeof(double), m_paramconv, null);

                return ret;
            }
            set
            {
                if (m_converter == null)
                {
                    Value = value;
                    return;
                }
                LANDEZATrackValue v = new LANDEZATrackValue(value);
                // ConvertBack undoes the display mapping before the assignment, so the Value
                // setter receives the unconverted number.
                v.Value = (double)m_converter.ConvertBack(v.Value, typeof(double), m_paramconv, null);
                Value = v;
            }
        }

        public override void PropertiesUpdated(bool pSelectionChanged)
        {
            base.PropertiesUpdated(pSelectionChanged);

            // Raised after the base notifications, so ValueTrans listeners see the already updated
            // Value.
            OnPropertyChanged(new PropertyChangedEventArgs("ValueTrans"));
        }

        /// <summary>
        /// Converter for the value
        /// </summary>
        protected IValueConverter m_converter = null;

        /// <summary>
        /// Parameter for the translation
        /// </summary>
        protected object m_paramconv = null;
    }


    public class UIParamValueAutoTrans : UIParamsValueAuto
    {
        public UIParamValueAutoTrans(UIParamToCorrPropertyMapper i_mapper, string i_idValue, string i_idAuto, string i_idAutoValue, PropertyType i_type, IValueConverter i_conv, object i_paramconv)
            : base(i_mapper, i_idValue, i_idAuto, i_idAutoValue, i_type)
        {
            m_converter = i_conv;
            m_paramconv = i_paramconv;
        }

        public UIParamValueAutoTrans(UIParamToCorrPropertyMapper i_mapper, string i_idValue, string i_idAuto, Object i_AutoVal, PropertyType i_type, IValueConverter i_conv, object i_paramconv)
            : base(i_mapper, i_idValue, i_idAuto, i_AutoVal, i_type)
        {
            m_converter = i_conv;
            m_paramconv = i_paramconv;
        }

        /// <summary>
        /// Reads through the Auto-aware Value. While Auto is on, the converted figure comes from
        /// the fixed auto object or the auto value property, and an undetermined Auto yields an
        /// Undetermined status before conversion.
        /// </summary>
        public virtual LANDEZATrackValue ValueTrans
        {
            get
            {
                if (m_converter == null)
                {
                    return Value;
                }
                LANDEZATrackValue ret = new LANDEZATrackValue(Value);
                ret.Value = (double)m_converter.Convert(ret.Value, typeof(double), m_paramconv, null);

                return ret;
            }
            set
            {
                if (m_converter == null)
                {
                    Value = value;
                    return;
                }
                LANDEZATrackValue v = new LANDEZATrackValue(value);
                v.Value = (double)m_converter.ConvertBack(v.Value, typeof(double), m_paramconv, null);
                // Assigning Value goes through the Auto-aware setter, which first pushes Auto as
                // false. Editing the converted value therefore switches Auto off.
                Value = v;
            }
        }

        public override void PropertiesUpdated(bool pSelectionChanged)
        {
            base.PropertiesUpdated(pSelectionChanged);

            OnPropertyChanged(new PropertyChangedEventArgs("ValueTrans"));
        }

        /// <summary>
        /// Converter for the value
        /// </summary>
        protected IValueConverter m_converter = null;

        /// <summary>
        /// Parameter for the translation
        /// </summary>
        protected Object m_paramconv = null;
    }
}
