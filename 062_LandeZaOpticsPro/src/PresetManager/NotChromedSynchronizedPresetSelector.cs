/*
 * A preset selector whose drop-down button is created without chrome.
 */
using System.Windows;
using System.Windows.Controls;

namespace LandeZa.OpticsPro.PresetManager
{
    public class NotChromedSynchronizedPresetSelector : SynchronizedPresetSelector
    {
        public NotChromedSynchronizedPresetSelector() : base(false)
        {
        }
    }
}
