using PostSharp.Patterns.Model;
using PelveNex.CorrectionEngine.Interfaces.Ellipse;

namespace Solvanex.Correction.RedEyes
{
    /// <summary>
    /// A red pupil: the ellipse to darken, and how dark it becomes.
    /// </summary>
    [NotifyPropertyChanged]
    public interface IPupil : INormalizedEllipse, IRedEyeShape
    {
        double Darkness { get; set; }
    }
}
