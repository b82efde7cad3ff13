using System;
using System.Linq;
using System.Windows.Controls;
using LandeZa.OpticsPro.Controls.DisplayGPU;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.FineTune.Palettes.Rollups;
using PelveNex.Correction;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PelveNex.UI;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    /// <summary>
    /// Correction palettes
    /// </summary>
    internal class CorrectionPalette : Palette
    {
        #region Members

        /// <summary>
        /// Type of correction associated to this palette
        /// </summary>
        private readonly CorrectionType correctionType;
        #endregion

        #region Constructors

        /// <summary>
        /// Build palette with type of correction
        /// </summary>
        /// <param name="frame">Frame to manage preset</param>
        /// <param name="correctionType">type of correction linked to this palette</param>
        /// <param name="title">palette's title</param>
        public CorrectionPalette(GpuFrameBase frame, CorrectionType correctionType, string title)
            : base(frame, title)
        {
            // Stored before the plugin loop because CorrectionType and other members read this
            // field back.
            this.correctionType = correctionType;

            var correctionPlugins = GetCorrectionPluginsFromCorrectionType(this.correctionType);
            // Plugins are sorted by DefaultPaletteOrder, so the rollups stack in that order;
            // plugins with equal values keep the order the lookup returned them in.
            foreach (var correctionPlugin in correctionPlugins.OrderBy(x => x.DefaultPaletteOrder))
            {
                // Each plugin targets the frame given to this palette, so its edits apply to that
                // frame.
                correctionPlugin.Target = frame;

                UserControl control = null;
                // BuildRollup returns null when no plugin matches the identifier, and it rethrows
                // when a plugin gives no view. Either case ends the palette constructor.
                Rollup rollup = BuildRollup(correctionPlugin.UIIdentifier, ref control);

                // Add the parameters
                this.Rollups.Children.Add(rollup);

                // Do the initialization
                rollup.InnerInitialization();
            }
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Convenience overload for callers that only need the rollup and not the view it wraps.
        /// </summary>
        public static Rollup BuildRollup(Guid identifier)
        {
            UserControl control = null;
            return BuildRollup(identifier, ref control);
        }

        /// <summary>
        /// Looks up the plugin by identifier, takes its view into gui and wraps it in a
        /// simple-level, presettable RollupContent. Returns null when no plugin matches. Rethrows
        /// after logging when the view is null or the build fails.
        /// </summary>
        public static Rollup BuildRollup(Guid identifier, ref UserControl gui)
        {
            var header = CorrectionPalette.GetCorrectionPluginFromIdentifier(identifier);
            if (header == null)
            {
                Log.Helper.OpticsPro().Warn("Unable to find palette with GUID: {0}", identifier);
                return null;
            }

            try
            {
                // gui is assigned before the null check, so a caller's ref variable can hold null
                // when the exception propagates.
                gui = header.GetView();
                if (gui == null)
                {
                    // RQ : Header need to give controls if it has no tabcontrol, (RollUp used by third parties)
                    throw new InvalidOperationException();
                }

                // bind the rollup with its RollupContent and its preset model
                var id = RollupUniqueId.GetUniqueID(new CorrectionID(header.UIIdentifier, header.GetType().FullName), header.CorrectionType, UserLevel.BasicUser, 0);
                var item = new RollupContent(id,
                                            header.DisplayName,
                                            gui,
                                            null,
                                            0,
                                            "Presetable",
                                            true,
                                            true,
                                            null);
                return new Rollup(item);
            }
            catch (Exception)
            {
                // The log names the plugin type before the exception is rethrown, so the caller
                // still sees the failure.
                Log.Helper.Addins().Error("Unable to initialize Rollup with correction: {0}", header.GetType().FullName);
                throw;
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Type of this palette
        /// </summary>
        public override PaletteType PaletteType { get { return PaletteType.Correction; } }

        /// <summary>
        /// Associated to this palette, the correction type managed by this palette 
        /// </summary>
        public override CorrectionType CorrectionType { get { return this.correctionType; } }

        /// <summary>
        /// can this palette be dragged
        /// </summary>
        public override bool CanDrag { get { return true; } }

        /// <summary>
        /// can a palette be dropped on this palette if it was dragged
        /// </summary>
        public override bool CanDrop { get { return false; } }
        #endregion

        #region Methods

        /// <summary>
        /// Start edit an existing preset 
        /// </summary>
        public override void StartEditPreset()
        {
            this.IsPresetEditing = true;
        }

        /// <summary>
        /// End edit an existing preset 
        /// </summary>
        public override void EndEditPreset()
        {
            this.IsPresetEditing = false;
        }

        /// <summary>
        /// Ask for check all Preset editors
        /// </summary>
        /// <param name="check">true to check it or false otherwise</param>
        public override void CheckAllPresetEditors(bool check)
        {
            // Children may hold elements that are not rollups; only rollups take part in the
            // preset check.
            foreach (var container in this.Rollups.Children)
            {
                var rollup = container as Rollup;
                if (rollup != null)
                {
                    rollup.CheckPreset(check);
                }
            }
        }
        #endregion
    }
}
