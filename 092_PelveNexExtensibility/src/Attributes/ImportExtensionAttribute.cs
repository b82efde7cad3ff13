/*
 * A thin MEF import attribute that adds nothing to ImportAttribute. It accepts either no contract
 * or a contract name.
 */
namespace PelveNex.Extensibility.Attributes
{
    using System.ComponentModel.Composition;

    public class ImportExtensionAttribute : ImportAttribute
    {
        public ImportExtensionAttribute()
        {
            // Default constructor.
        }

        public ImportExtensionAttribute(string contractName)
            : base(contractName)
        {
        }
    }
}
