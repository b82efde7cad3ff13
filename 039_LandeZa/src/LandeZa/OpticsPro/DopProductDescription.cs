/*
 * Describes the running product: fixed company and product name strings, plus a version taken from
 * the constructor argument or, failing that, from the running assembly. The full, display and
 * combined name strings are built from that version. The MEF shared creation policy means a
 * container hands one instance to all importers.
 */
using System.ComponentModel.Composition;
using PelveNex.Extensibility;
using System;
using System.Reflection;

namespace LandeZa.OpticsPro
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DopProductDescription : Interfaces.IDopProductDescription
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DopProductDescription"/> class.
        /// </summary>
        public DopProductDescription()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DopProductDescription"/> class.
        /// </summary>
        public DopProductDescription(Version version)
        {
            // A caller-supplied version wins. With null, the version falls back to the entry
            // assembly, or to the assembly that holds this type when there is no entry assembly.
            if (version != null)
            {
                ProductVersion = version;
            }
            else
            {
                Assembly executingAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetAssembly(typeof(DopProductDescription));
                ProductVersion = executingAssembly.GetName().Version;
            }
        }

        public string CompanyName
        {
            get
            {
                return "LandeZa Labs";
            }
        }

        public string CompanyNameLegacy
        {
            get
            {
                return "LandeZa_Labs";
            }
        }

        public string CompanyNameRegistry
        {
            get
            {
                return "LandeZaLabs";
            }
        }

        public Version ProductVersion
        {
            get;
            private set;
        }

        public string ProductName
        {
            get
            {
                return "LandeZa OpticsPro";
            }
        }

        public string ProductMajorVersion
        {
            get
            {
                return "11";
            }
        }

        public string ProductNameAndMajorVersion
        {
            get
            {
                return "LandeZa OpticsPro 11";
            }
        }

        public string ProductFullVersion
        {
            get
            {
                return ProductVersion.ToString();
            }
        }

        public string ProductDisplayVersion
        {
            get
            {
                Version version = ProductVersion;
                return version.ToString(version.Build == 0 ? 2 : 3);
            }
        }

        public string ProductNameAndDisplayVersion
        {
            get
            {
                return string.Format("{0} {1}", ProductName, ProductDisplayVersion);
            }
        }
        public string ProductNameAndInternalVersion
        {
            get
            {
                Version version = Assembly.GetEntryAssembly().GetName().Version;
                return string.Format("{0} v{1} {2} {3}", ProductName, version.ToString(3), "Build", version.Revision);
            }
        }

    }
}
