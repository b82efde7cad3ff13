using System.Windows;
using System.Windows.Controls;

namespace LandeZa.OpticsPro.Export.Flickr
{
	public enum ImageState
	{
		Showing,
		Editing
	}

	/// <summary>
	/// A DataTemplateSelector that selects an appropriate DataTemplate
	/// for exported files displayed in the upload list.
	/// </summary>
	public class ImageDataTemplateSelector : DataTemplateSelector
	{
		/// <summary>
		/// Choose a DataTemplate based on the item's editing state
		/// </summary>
		/// <param name="item">An exported file that we want to display</param>
		/// <param name="container">The Visual presenting the exported file</param>
		/// <returns>The DataTemplate to use for displaying this item.</returns>
		public override System.Windows.DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// Only ExportedFile items get a template; anything else returns null and falls back to
			// the list's default display.
			if (item != null
				&& item is ExportedFile)
			{
				ExportedFile img = item as ExportedFile;

				// A file with no UserData has never been edited and is shown in the normal display
				// template.
				if (img.UserData != null)
				{
					ExportInfo info = (ExportInfo)img.UserData;
					if (info.ImageState == ImageState.Editing)
					{
						return UserControlUpload.EditingTemplate;
					}
				}
				return UserControlUpload.ImageDataTemplate;
			}
			return null;
		}
	}
}
