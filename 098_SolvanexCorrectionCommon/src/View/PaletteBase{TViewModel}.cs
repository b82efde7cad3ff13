/*
 * Lets a plain palette be handled as an IPaletteBase, as PaletteBindingController.Register
 * requires. It does this by forwarding the interface's IsEnabledChanged and DataContextChanged
 * events and its DataContext property to the UserControl's own members.
 */
using System.Windows;
using System.Windows.Controls;
using Solvanex.Correction.Common.ViewModel;

namespace Solvanex.Correction.Common.View
{
    public class PaletteBase<TViewModel> : PaletteBase, IPaletteBase where TViewModel : PaletteViewModelBase, new()
    {
        #region IPaletteBase implementation
        event DependencyPropertyChangedEventHandler IPaletteBase.IsEnabledChanged
        {
            add { IsEnabledChanged += value; }
            remove { IsEnabledChanged -= value; }
        }

        event DependencyPropertyChangedEventHandler IPaletteBase.DataContextChanged
        {
            add { DataContextChanged += value; }
            remove { DataContextChanged -= value; }
        }

        object IPaletteBase.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        #endregion
    }
}
