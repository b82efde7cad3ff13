/*
 * One entry of an editor list: either a real external editor, named after it and enabled, or one
 * of two shared placeholder entries with no editor.
 */
using LandeZa.OpticsPro.Export;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    public class ExternalEditorItem {
        /// <summary>
        /// With a null editor every property keeps its default: a null name, disabled, and a null
        /// Editor. The static placeholders rely on this and then set name and enabled state in
        /// their initializers.
        /// </summary>
        public ExternalEditorItem(ExternalEditor editor) {
            if (editor == null) {
                return;
            }
            Editor = editor;
            DisplayName = editor.Name;
            IsEnabled = true;
        }

        public string DisplayName { get; private set; }

        public bool IsEnabled { get; private set; }

        public ExternalEditor Editor { get; private set; }

        private static readonly ExternalEditorItem browseItem = new ExternalEditorItem(null) {
                DisplayName = Resources.Review_Browse,
                IsEnabled = true,
                };
        public static ExternalEditorItem BrowseItem {
            get {
                return browseItem;
            }
        }

        /// <summary>
        /// Disabled, unlike the browse entry, so it cannot be chosen.
        /// </summary>
        private static readonly ExternalEditorItem noOutputItem = new ExternalEditorItem(null) {
                DisplayName = Resources.OpenWith_NoOutput,
                IsEnabled = false,
                };
        public static ExternalEditorItem NoOutputItem {
            get {
                return noOutputItem;
            }
        }
    }
}
