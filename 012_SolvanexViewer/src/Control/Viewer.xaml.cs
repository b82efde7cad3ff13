/*
 * Hosts a set of IViewerLayer items through the Layers dependency property and passes the
 * control's own size changes on as ViewportSizeChanged. Handlers are attached in the constructor,
 * detached on Unloaded and attached again on Loaded, so a control that is unloaded and reloaded
 * still reports size changes.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Solvanex.Viewer.Interfaces.Layers;

namespace Solvanex.Viewer.Control
{
    [ExcludeFromCodeCoverage]
    public partial class Viewer
    {
        public static readonly DependencyProperty LayersProperty = DependencyProperty.Register("Layers", typeof(IEnumerable<IViewerLayer>), typeof(Viewer), new FrameworkPropertyMetadata());

        public Viewer()
        {
            InitializeComponent();
            Unloaded += OnUnloaded;
            SizeChanged += OnSizeChanged;
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Removing each handler before adding it keeps a single subscription, because the
            // constructor has already attached them before the first Loaded.
            Unloaded -= OnUnloaded;
            Unloaded += OnUnloaded;
            SizeChanged -= OnSizeChanged;
            SizeChanged += OnSizeChanged;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= OnUnloaded;
            SizeChanged -= OnSizeChanged;
        }

        public event SizeChangedEventHandler ViewportSizeChanged;

        public IEnumerable<IViewerLayer> Layers
        {
            get { return (IEnumerable<IViewerLayer>)GetValue(LayersProperty); }
            set { SetValue(LayersProperty, value); }
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Copying the delegate to a local makes the null check and the call use the same
            // subscriber list.
            var handler = ViewportSizeChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
