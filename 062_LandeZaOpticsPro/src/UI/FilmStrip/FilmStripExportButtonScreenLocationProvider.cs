/*
 * Supplies the screen rectangle of the film strip's export button to code that looks up an
 * IElementScreenLocationProvider under the "FilmStripExportButton" module type. MEF creates one
 * shared instance, and each read of ElementRect asks the visual controller again, so the value is
 * never cached.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    [ExportModuleType("FilmStripExportButton", typeof(IElementScreenLocationProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class FilmStripExportButtonScreenLocationProvider : IElementScreenLocationProvider {
        private readonly IFilmStripVisualController filmStripVisualController;
        
        [ImportingConstructor]
        public FilmStripExportButtonScreenLocationProvider(IFilmStripVisualController filmStripVisualController) {
            if (filmStripVisualController == null) {
                throw new ArgumentNullException(nameof(filmStripVisualController));
            }

            this.filmStripVisualController = filmStripVisualController;
        }

		/// <summary>
		/// Gets the element rect in screen coordinate.
		/// </summary>
		public Rect ElementRect => filmStripVisualController.GetExportProcessButtonScreenRect();
    }
}
