/*
 * Binds a correction palette's state properties to its view model, found by path on the
 * DataContext. Outside design mode the constructor sets these bindings, and IsEnabled follows
 * IsCorrectionAvailable, which is recomputed from IsEditable each time the DataContext changes.
 * The explicit IPaletteBase members forward to the control's own events and DataContext, so
 * PaletteBindingController can drive the palette.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Solvanex.Correction.Common.ViewModel;
using PelveNex.DataBinding.Extensions;
using Binding = System.Windows.Data.Binding;
using UserControl = System.Windows.Controls.UserControl;

namespace Solvanex.Correction.Common.View
{
    public class CorrectionPaletteBase<TViewModel> : CorrectionPaletteBase, IPaletteBase where TViewModel : CorrectionPaletteViewModelBase
    {
        /// <summary>
        /// BooleanToVisibilityConverter gives Collapsed for false; this maps anything not Visible
        /// to Hidden, so hidden content keeps its layout space. It converts one way only.
        /// </summary>
        private class BooleanToHiddenVisibilityConverter : IValueConverter
        {
            private IValueConverter conv = new BooleanToVisibilityConverter();

            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return (Visibility)conv.Convert(value, targetType, parameter, culture) == Visibility.Visible ? Visibility.Visible : Visibility.Hidden;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        public CorrectionPaletteBase()
        {
            if (!GalaSoft.MvvmLight.ViewModelBase.IsInDesignModeStatic)
            {
                // Binds to this control itself, not to the DataContext, so the whole palette
                // enables and disables with IsCorrectionAvailable.
                SetBinding(IsEnabledProperty, new Binding { Source = this, Path = new PropertyPath(IsCorrectionAvailableProperty), Mode = BindingMode.OneWay });
                BindProperty(IsCorrectionGlobalAutoProperty, e => e.IsGlobalAuto, BindingMode.OneWay);
                // Two-way by default, so toggling IsCorrectionActive in the view writes Active
                // back to the model; the same holds for IsPresetIncluded.
                BindProperty(IsCorrectionActiveProperty, e => e.Active);
                BindProperty(IsCorrectionPresetEditionProperty, e => e.IsPresetEdition, BindingMode.OneWay);
                BindProperty(IsCorrectionPresetIncludedProperty, e => e.IsPresetIncluded);
                BindProperty(VisibilityProperty, e => e.IsVisible, BindingMode.OneWay, new BooleanToVisibilityConverter());
                BindProperty(ActiveVisibilityProperty, e => e.IsActiveVisible, BindingMode.OneWay, new BooleanToHiddenVisibilityConverter());
                
            }
            // Subscribed even in design mode, so availability is still computed there.
            DataContextChanged += OnDataContextChanged;        
        }

        /// <summary>
        /// The expression only supplies a property name for the binding path. It is never compiled
        /// or run, and the path is resolved against the DataContext at run time.
        /// </summary>
        private void BindProperty(DependencyProperty dp, System.Linq.Expressions.Expression<Func<TViewModel, object>> expression,BindingMode mode = BindingMode.TwoWay, IValueConverter converter = null)
        {
            
            Binding b = new Binding(expression.GetPropertyNameFromExpression())
            {
                Mode = mode,
                Converter = converter

            };
            SetBinding(dp, b);
        }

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
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null DataContext gives false; a non-null one of another type throws
            // InvalidCastException. IsEditable is read once here, so later changes to it do not
            // update availability until the DataContext is replaced.
            IsCorrectionAvailable = e.NewValue != null && ((CorrectionPaletteViewModelBase)e.NewValue).IsEditable;
        }
    }
}
