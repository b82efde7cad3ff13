/*
 * Models a pupil: an ellipse with a darkness value. It can be built from position, size and
 * rotation. It can also be copied from any normalized ellipse, and darkness carries over only when
 * the source is itself a pupil.
 */
using LandeZa.OpticsPro.Models.Ellipse;
using PostSharp.Patterns.Model;
using System.Windows;
using PostSharp.Patterns.Contracts;
using PelveNex.CorrectionEngine.Interfaces.Ellipse;
using PelveNex.LocalizationHelpers;

namespace Solvanex.Correction.RedEyes
{
    [NotifyPropertyChanged]
    public interface IPupil : INormalizedEllipse, IRedEyeShape
    {
        double Darkness { get; set; }
    }

    [NotifyPropertyChanged]
    public class Pupil: Ellipse, IPupil
    {
        public double Darkness { get; set; }

        public Pupil([Required] string id, Point position, double width, double height, double rotation)
            :base(id, position, width, height, rotation)
        {

        }

        public Pupil([Required] string id, [NotNull]INormalizedEllipse normalizedEllipse)
            : base(id, normalizedEllipse)
        {
            // Sources that are not IPupil get darkness 0; for example, copying a pupil with
            // darkness 0.7 keeps 0.7.
            Darkness = (normalizedEllipse as IPupil)?.Darkness ?? 0;
        }
    }
}
