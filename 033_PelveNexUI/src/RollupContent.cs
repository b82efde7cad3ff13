/*
 * Describes one rollup: its unique id, name, base and advanced UI objects, sequence, root property
 * name, deactivable and presetable flags and an optional header override, all fixed at
 * construction. The shorter constructors chain to the full one, which alone validates.
 * CompareForConstruct orders rollups by level, then sequence, then ID GUID. Label tagging goes
 * through AutoTagDataBind, which calls a handler assigned via AutoTagHandler or otherwise
 * collapses the label; AlwaysAutoTagDataBind is a ready-made handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace PelveNex.UI
{
    public class RollupContent
    {
        public delegate void ForceAdvancedExpandEventHandler(Object sender, ForceAdvancedExpandRoutedEventArgs e);
        public RollupContent(RollupUniqueId i_unique, string i_strName,
                              Object i_objBaseUI, Object i_objAdvUI, int i_iSequence,
                              string i_strRootProps, bool i_bDeactivable, bool i_bPresetable,
                              IRollupHeaderOverride i_hdrOverride)
        {
            m_unique = i_unique;
            m_strName = i_strName;
            m_objBaseUI = i_objBaseUI;
            m_objAdvUI = i_objAdvUI;
            m_iSequence = i_iSequence;

            m_bDesactivable = i_bDeactivable;
            m_bPresetable = i_bPresetable;

            m_strRootProps = i_strRootProps;

            // Either flag needs a root property name; null or empty here throws, so such a rollup
            // can never exist without one.
            if (m_bDesactivable || m_bPresetable)
            {
                if (m_strRootProps == null || m_strRootProps.Length == 0)
                {
                    throw new ArgumentNullException("Cannot create a presetable or desactivable rollup without Root property name");
                }
            }

            m_hdr = i_hdrOverride;
        }

        /// <summary>
        /// Sets both flags, so i_strRootProps must be non-empty or the full constructor throws.
        /// </summary>
        public RollupContent(RollupUniqueId i_unique, string i_strName,
                              Object i_objBaseUI, Object i_objAdvUI, int i_iSequence,
                              string i_strRootProps)
            : this(i_unique, i_strName, i_objBaseUI, i_objAdvUI, i_iSequence,
                    i_strRootProps, true, true, null)
        {
        }

        /// <summary>
        /// No advanced UI and neither flag set, so the empty root name passes the check.
        /// </summary>
        public RollupContent(RollupUniqueId i_unique, string i_strName,
                              object i_objBaseUI, int i_iSequence)
            : this(i_unique, i_strName, i_objBaseUI, null, i_iSequence,
                    string.Empty, false, false, null)
        {
        }

        /// <summary>
        /// Passes an empty root name with presetable false, so it constructs only when
        /// i_bDeactivable is false; true reaches the throw.
        /// </summary>
        public RollupContent(RollupUniqueId i_unique, string i_strName,
                              object i_objBaseUI, object i_objAdvUI, int i_iSequence,
                              bool i_bDeactivable)
            : this(i_unique, i_strName, i_objBaseUI, i_objAdvUI, i_iSequence,
                    string.Empty, i_bDeactivable, false, null)
        {
        }

        public delegate void AutoTagDataBindHandler(ref TextBlock i_label, Object i_objCheck, Expander i_expParent);

        /// <summary>
        /// Write-only; assigning null brings back the default of collapsing the label.
        /// </summary>
        public AutoTagDataBindHandler AutoTagHandler
        {
            set { m_fctGetAutoBinding = value; }
        }

        public bool Desactivable
        {
            get { return m_bDesactivable; }
        }

        public IRollupHeaderOverride HeaderOverride
        {
            get { return m_hdr; }
        }

        public bool Presetable
        {
            get { return m_bPresetable; }
        }

        public Object RollupBaseUI
        {
            get { return m_objBaseUI; }
        }
        public string RollupName
        {
            get { return m_strName; }
        }
        public RollupUniqueId RollupUnique
        {
            get { return m_unique; }
        }
        public string RootProps
        {
            get { return m_strRootProps; }
        }
        public int Sequence
        {
            get { return m_iSequence; }
        }

        /// <summary>
        /// Has the AutoTagDataBindHandler shape so it can be assigned to AutoTagHandler; it leaves
        /// the label untouched when the label is null or the checked object is not a ToggleButton,
        /// and does not use the expander.
        /// </summary>
        public static void AlwaysAutoTagDataBind(ref TextBlock i_label, Object i_objCheck, Expander i_expParent)
        {
            if (i_label == null)
            {
                return;
            }

            Binding bd = AutoOnCheckBinding(i_objCheck);

            if (bd == null)
            {
                return;
            }

            // BooleanToVisibilityConverter shows the label while IsChecked is true and collapses
            // it for false or an indeterminate null.
            bd.Converter = new BooleanToVisibilityConverter();
            i_label.SetBinding(TextBlock.VisibilityProperty, bd);
        }

        /// <summary>
        /// Any ToggleButton, including CheckBox and RadioButton, qualifies; every other source gets
        /// null, which callers must check.
        /// </summary>
        public static Binding AutoOnCheckBinding(Object i_src)
        {
            ToggleButton cb = (i_src as ToggleButton);

            if (cb == null)
            {
                return null;
            }

            return new Binding
            {
                Source = cb,
                Mode = BindingMode.OneWay,
                Path = new PropertyPath("IsChecked")
            };
        }

        public static int CompareForConstruct(RollupContent obj1, RollupContent obj2)
        {
            // Example: same level, sequences 3 and 5 give -2, so the first sorts before the
            // second; across levels the lower level value sorts first.
            if (obj1.m_unique.Level == obj2.m_unique.Level)
            {
                if (obj1.m_iSequence == obj2.m_iSequence)
                {
                    // Only on a full tie do the GUIDs decide, so both IDs must be non-null here.
                    return obj1.m_unique.ID.GUID.CompareTo(obj2.m_unique.ID.GUID);
                }

                return obj1.m_iSequence - obj2.m_iSequence;
            }

            return ((int)obj1.m_unique.Level - (int)obj2.m_unique.Level);
        }

        /// <summary>
        /// Unlike the static helper, the default path writes to i_label directly, so it must not be
        /// null when no handler is set.
        /// </summary>
        public void AutoTagDataBind(ref TextBlock i_label, Object i_objCheck, Expander i_expParent)
        {
            if (m_fctGetAutoBinding != null)
            {
                m_fctGetAutoBinding(ref i_label, i_objCheck, i_expParent);
                return;
            }

            i_label.Visibility = System.Windows.Visibility.Collapsed;
        }

        private readonly bool m_bDesactivable;

        private readonly bool m_bPresetable;

        private readonly IRollupHeaderOverride m_hdr;

        private readonly int m_iSequence;

        private readonly object m_objAdvUI;

        private readonly object m_objBaseUI;
        private readonly string m_strName;

        private readonly string m_strRootProps;

        private readonly RollupUniqueId m_unique;

        private RollupContent.AutoTagDataBindHandler m_fctGetAutoBinding;
    }
}
