/*
 * Common shape of the V2 and V3 tone view models, so the palette can bind to whichever one is
 * current. Each of the four tones has a minimum, a maximum, a default and an editable value.
 */
namespace Solvanex.Correction.SelectiveTonalControl.ViewModel
{
    internal interface ISelectiveTonalControlViewModel
    {
        float MinHighLights { get; }
        float MaxHighLights { get; }
        float DefaultHighLights { get; }
        float HighLights { get; set; }
        
        float MinMidtones { get; set; }
        float MaxMidtones { get; set; }
        float DefaultMidtones { get; set; }
        float Midtones { get; set; }

        float MinLowLights { get; }
        float MaxLowLights { get; }
        float DefaultLowLights { get; }
        float LowLights { get; set; }

        float MinBlackPoint { get; }
        float MaxBlackPoint { get; }   
        float DefaultBlackPoint { get; }
        float BlackPoint { get; set; }        
    }
}
