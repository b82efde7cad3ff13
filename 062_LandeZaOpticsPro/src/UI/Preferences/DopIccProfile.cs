/*
 * Pairs an ImageIccProfile key with a display name, both fixed at construction. ToString returns
 * the name so item lists display it.
 */
using LandeZa.OpticsPro.UI.Preferences.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;

namespace LandeZa.OpticsPro.UI.Preferences
{
    public class DopIccProfile : IDopIccProfile
    {
        public DopIccProfile(ImageIccProfile icc, string name)
        {
            Key = icc;
            Name = name;
        }

        public ImageIccProfile Key { get; private set; }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
