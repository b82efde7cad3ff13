/*
 * Holds per-language display names and tooltips keyed by the Lang attribute value. They are loaded
 * from a LocalizedInformation XML element and looked up by the thread's current UI culture name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

namespace LandeZa.OpticsPro.PresetManager
{
    public class LocalizedInformation : Dictionary<string, LocalizedInformation.Information>
    {
        public LocalizedInformation.Information CurrentCulture
        {
            get
            {
                string strCurrLang = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                // The lookup is an exact match on the culture name, for example "fr-FR". There is
                // no fallback to a neutral "fr" entry, and a missing entry yields null.
                return ContainsKey(strCurrLang) ? this[strCurrLang] : null;
            }
        }


        public class Information
        {
            public string Name
            {
                get;
                set;
            }
            public string ToolTip
            {
                get;
                set;
            }

            public Information(string name, string toolTip)
            {
                this.Name = name;
                this.ToolTip = toolTip;
            }
        }

        public static bool IsLocalizedNameNode(XmlNode i_node)
        {
            if (i_node == null)
            {
                return false;
            }
            // The element name is compared case-insensitively, so "localizedinformation" is
            // accepted too.
            if (String.Compare("LocalizedInformation", i_node.Name, true) != 0)
            {
                return false;
            }
            return true;
        }

        public static bool LoadLocalizedInformationXML(XmlNode i_xmlLocalizedInformation, [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")] out LocalizedInformation o_dicLocalizedNames)
        {
            // The out value is null whenever false is returned, and a non-null dictionary,
            // possibly empty, when true is returned.
            o_dicLocalizedNames = null;
            if (!IsLocalizedNameNode(i_xmlLocalizedInformation))
            {
                return false;
            }

            o_dicLocalizedNames = new LocalizedInformation();
            foreach (XmlNode node in i_xmlLocalizedInformation)
            {
                // Children without a Lang attribute are skipped; a non-element child such as a
                // comment has null Attributes and is skipped as well.
                var currAttribute = node.Attributes == null ? null : node.Attributes["Lang"];
                if (currAttribute != null)
                {
                    string sTmpLangName = currAttribute.Value;
                    string sTmpPresetName = null;
                    string sTmpTooltip = null;

                    // Name and ToolTip children are matched case-insensitively. If one appears
                    // more than once the last one wins, and a missing one leaves a null in the
                    // entry.
                    foreach (XmlNode localLang in node.ChildNodes)
                    {
                        if (String.Compare(localLang.Name, "Name", true) == 0)
                        {
                            sTmpPresetName = localLang.InnerText;
                        }
                        if (String.Compare(localLang.Name, "ToolTip", true) == 0)
                        {
                            sTmpTooltip = localLang.InnerText;
                        }
                    }
                    // Dictionary.Add throws ArgumentException when two children carry the same
                    // Lang value, which aborts the whole load.
                    o_dicLocalizedNames.Add(sTmpLangName, new LocalizedInformation.Information(sTmpPresetName, sTmpTooltip));
                }
            }
            return true;
        }
    }
}
