/*
 * Declares a UI component that shows a feature's activation dialog with a Window as owner.
 */
using System.Windows;

namespace LandeZa.OpticsPro.Activation.Interfaces
{
    public interface IActivableFeatureUI : IFeatureUI
    {
        bool ShowActivationDialog( IActivableFeature feature, Window owner );
    }
}
