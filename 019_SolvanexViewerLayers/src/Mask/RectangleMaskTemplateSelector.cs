/*
 * Picks the WPF data template for a mask handle by its concrete type. The templates are loaded
 * once per selector from a packed resource dictionary keyed by view model type.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Solvanex.Viewer.Layers.Mask
{
	internal class RectangleMaskTemplateSelector : DataTemplateSelector
	{
		private readonly DataTemplate lineDataTemplate;

		private readonly DataTemplate middlePointDataTemplate;

		public RectangleMaskTemplateSelector()
		{
			ResourceDictionary resources = new ResourceDictionary();
			resources.Source = new Uri("pack://application:,,,/Dop.Viewer.Layers;component/ComparisonLayer/RectangleMaskResources.xaml");
			lineDataTemplate = resources[typeof(LineHandleViewModel)] as DataTemplate;
			middlePointDataTemplate = resources[typeof(MiddlePointHandleViewModel)] as DataTemplate;
		}

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if (item is LineHandleViewModel)
			{
				return lineDataTemplate;
			}
			if (item is MiddlePointHandleViewModel)
			{
				return middlePointDataTemplate;
			}
			// Any other item gets no template from this selector.
			return null;
		}
	}
}
