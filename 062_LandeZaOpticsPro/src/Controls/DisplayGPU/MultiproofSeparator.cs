/*
 * A WPF Separator subclass that adds a plain string Header property, which is not a dependency
 * property.
 */
using System.Windows;
using System.Windows.Controls;

namespace LandeZa.OpticsPro.Controls.DisplayGPU
{
    public class MultiproofSeparator : Separator
    {
        public MultiproofSeparator()
        {
        }

        public string Header { get; set; }
    }
}
