/*
 * A thin MEF collection-import attribute that adds nothing to ImportManyAttribute. It accepts
 * either no contract or a contract name.
 */
namespace PelveNex.Extensibility.Attributes
{
    using System.ComponentModel.Composition;

    public class ImportManyExtensionsAttribute : ImportManyAttribute
    {
        public ImportManyExtensionsAttribute()
        {
            // Default constructor.
        }

        public ImportManyExtensionsAttribute(string contractName)
            : base(contractName)
        {
        }
    }
}
