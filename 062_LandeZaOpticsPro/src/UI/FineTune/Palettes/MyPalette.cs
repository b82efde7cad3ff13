/*
 * Keeps a user palette whose Rollups panel holds correction rollups with a separator control
 * between them, and lets the user reorder or add rollups by drag and drop. The constructor either
 * rebuilds the rollups from a saved workspace palette or shows an empty placeholder. While a
 * rollup is dragged over the palette, the separators are shown. A drop on a separator sets its
 * Dropped flag, and DoDrop reads that flag to find where to insert. A drop on a rollup goes to
 * OnRollupDrop. A rollup moved inside the panel takes its preceding separator with it, which keeps
 * the separator, rollup, separator pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using LandeZa.OpticsPro.Controls.DisplayGPU;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.FineTune.Palettes.Rollups;
using PelveNex.Extensibility;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PelveNex.Threading;
using PelveNex.UI;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    internal class MyPalette : Palette
    {
        #region Constructor

        /// <summary>
        /// With no saved palette, the panel gets a separator and the placeholder, and the palette
        /// is expanded and forced visible. Otherwise a leading separator is added, and each saved
        /// id is resolved to a plugin. Unknown ids are logged and skipped. For example, two ids
        /// that resolve give separator, rollup, separator, rollup, separator.
        /// </summary>
        public MyPalette(GpuFrameBase frame, string title, Workspace.Workspace.Palette palette)
            : base(frame, title)
        {
            AllowDrop = true;
            if (palette == null)
            {
                PopulateEmpty();
                IsExpanded = true;
                ForceVisible(true);
            }
            else
            {
                AddNewSeparator();
                foreach (var rollup in palette.Rollups)
                {
                    var plugin = GetCorrectionPluginFromIdentifier(rollup.Id);
                    if (plugin == null)
                    {
                        OpticsProLogExtension.OpticsPro(Log.Helper).Warn(@"Unable to find palette with GUID: {0}", rollup.Id);
                        continue;
                    }

                    plugin.Target = frame;
                    var currentRollup = CorrectionPalette.BuildRollup(plugin.UIIdentifier);

                    // A rollup that fails to build is skipped without a separator, so the
                    // alternation has no gap.
                    if (currentRollup != null)
                    {
                        Rollups.Children.Add(currentRollup);
                        currentRollup.InnerInitialization();
                        AddNewSeparator();
                    }
                }
            }
        }

        #endregion
    
        #region Properties

        public override bool CanDrag
        {
            get { return true; }
        }

        public override bool CanDrop
        {
            get { return true; }
        }

        public override PaletteType PaletteType
        {
            get { return PaletteType.Custom; }
        }

        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.Custom; }
        }

        #endregion

        #region Empty rollup

        /// <summary>
        /// Adds the placeholder only when none is already present, so repeated calls leave a single
        /// one.
        /// </summary>
        public void AddEmpty()
        {
            foreach (var rollup in Rollups.Children)
            {
                if (rollup is UserControlEmpty)
                    return;
            }
            var controlEmpty = new UserControlEmpty();
            Rollups.Children.Add(controlEmpty);
        }

        public void PopulateEmpty()
        {
            AddNewSeparator();
            AddEmpty();
        }

        #endregion

        #region OnDragOver

        /// <summary>
        /// Only drags that carry a Rollup are handled. When the allowed effects are exactly Copy
        /// and Move together, holding Ctrl picks Copy and anything else picks Move; any other
        /// allowed set is left unchanged.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);

            if (!e.Data.GetDataPresent(typeof(Rollup))) return;
            if (e.Effects == (DragDropEffects.Copy | DragDropEffects.Move))
            {
                if ((e.KeyStates & DragDropKeyStates.ControlKey) != 0)
                    e.Effects = DragDropEffects.Copy;
                else
                    e.Effects = DragDropEffects.Move;
            }
            IsExpanded = true;
            e.Handled = true;
        }

        #endregion

        #region Rollup controls

        /// <summary>
        /// Switches only the separator children between Visible and Collapsed. New separators start
        /// Hidden, which keeps their layout space without drawing them.
        /// </summary>
        private void ShowSeparators(bool visible)
        {
            var state = visible ? Visibility.Visible : Visibility.Collapsed;
            var length = Rollups.Children.Count;
            var elements = Rollups.Children;
            for (var i = 0; i < length; i++)
            {
                if (elements[i] is UserControlSeparator)
                    elements[i].Visibility = state;
            }
        }

        /// <summary>
        /// Clears every separator's Dropped flag and highlight. Without this, a stale flag would
        /// make FindSeparatorDroppedIndex return the old position on the next drop.
        /// </summary>
        private void ResetSeparators()
        {
            var length = Rollups.Children.Count;
            var elements = Rollups.Children;
            for (var i = 0; i < length; i++)
            {
                if (elements[i] is UserControlSeparator)
                    ((UserControlSeparator)elements[i]).Reset();
            }
        }

        /// <summary>
        /// Each separator made here sends its Drop to UserControlSeparatorDrop, which is how a drop
        /// on a separator reaches DoDrop.
        /// </summary>
        private UserControlSeparator GetNewSeparator()
        {
            var sep = new UserControlSeparator { Visibility = Visibility.Hidden };
            sep.Drop += UserControlSeparatorDrop;
            return sep;
        }

        private void AddNewSeparator()
        {
            Rollups.Children.Add(GetNewSeparator());
        }

        /// <summary>
        /// Clamps the index to 0..Count: with 5 children, 9 appends at position 5 and -2 inserts at
        /// 0.
        /// </summary>
        private void InsertNewSeparator(int index)
        {
            var rollCount = Rollups.Children.Count;
            if (index < 0) index = 0;
            if (index > rollCount) index = rollCount;
            Rollups.Children.Insert(index, GetNewSeparator());
        }

        /// <summary>
        /// Counts only Rollup children and ignores separators and the placeholder.
        /// </summary>
        private int GetRollupCount()
        {
            var count = 0;
            var length = Rollups.Children.Count;
            var elements = Rollups.Children;
            for (var i = 0; i < length; i++)
            {
                if (elements[i] is Rollup)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Returns the first flagged separator's panel index, or -1 when none is flagged, which
        /// AddRollupFromUniqueId treats as append.
        /// </summary>
        private int FindSeparatorDroppedIndex()
        {
            var length = Rollups.Children.Count;
            var elements = Rollups.Children;
            for (var i = 0; i < length; i++)
            {
                var sep = elements[i] as UserControlSeparator;
                if ((sep != null) && sep.Dropped)
                    return i;
            }
            return -1;
        }

        #endregion
    
        #region Drop and Drag

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);

            if (!e.Data.GetDataPresent(typeof(Rollup))) return;
            ShowSeparators(true);
            e.Handled = true;
        }

        /// <summary>
        /// Every drag that leaves hides and resets the separators, so highlights and flags don't
        /// carry over to the next drag.
        /// </summary>
        protected override void OnDragLeave(DragEventArgs e)
        {
            base.OnDragLeave(e);

            ShowSeparators(false);
            ResetSeparators();

            // Indicate DragLeave was handled for rollups
            if (e.Data.GetDataPresent(typeof(Rollup)))
                e.Handled = true;
        }

        /// <summary>
        /// The Ctrl rule from OnDragOver settles the effects before the base handler runs. Only a
        /// payload that is a Rollup reaches DoDrop.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            if (e.Effects == (DragDropEffects.Copy | DragDropEffects.Move))
            {
                if ((e.KeyStates & DragDropKeyStates.ControlKey) != 0)
                    e.Effects = DragDropEffects.Copy;
                else
                    e.Effects = DragDropEffects.Move;
            }

            base.OnDrop(e);
            if (!e.Data.GetDataPresent(typeof(Rollup))) return;
            var rollup = e.Data.GetData(typeof(Rollup)) as Rollup;
            if (rollup == null) return;
            DoDrop(rollup, e);
        }

        // Adding a rollup at the given index (or at end of list) with a separator
        private Rollup AddRollupFromUniqueId(RollupUniqueId rollupUniqueId, int index, Rollup rollupMimic)
        {
            // A failed build returns null and adds nothing, not even a separator.
            var rollup = CorrectionPalette.BuildRollup(rollupUniqueId.ID.GUID);
            if (rollup == null)
            {
                return null;
            }

            if (rollupMimic != null)
                rollup.IsExpanderExpanded = rollupMimic.IsExpanderExpanded;

             rollup.Drop += OnRollupDrop;
            // With -1, the rollup and a separator are appended. Otherwise the rollup goes at the
            // dropped separator's index and a new separator is placed in front of it. For example,
            // [S0, R1, S2] dropped on S2 becomes [S0, R1, Snew, R, S2].
            if (index < 0)
            {
                Rollups.Children.Add(rollup);
                AddNewSeparator();
            }
            else
            {
                Rollups.Children.Insert(index, rollup);
                InsertNewSeparator(index);
            }
            // Clearing the local DataContext lets the rollup inherit one from the panel before
            // InnerInitialization runs.
            rollup.ClearValue(FrameworkElement.DataContextProperty);
            rollup.InnerInitialization();
            return rollup;
        }

        /// <summary>
        /// A matching unique id means either the same instance, which is a reorder here, or another
        /// instance, which is refused. In both cases the separators are reset and nothing is added.
        /// </summary>
        private void DoDrop(Rollup rollup, DragEventArgs args)
        {
            //Check if already here
            var length = this.Rollups.Children.Count;
            var elements = this.Rollups.Children;
            Rollup cr = null;
            for (var i = 0; i < length; i++)
            {
                if (elements[i] is Rollup)
                {
                    cr = elements[i] as Rollup;
                    if (rollup.UniqueId.ComparesTo(cr.UniqueId))
                    {
                        if (rollup == cr)
                        {
                            // A reorder reports Copy to the drag source rather than Move.
                            args.Effects = DragDropEffects.Copy;

                            // Move rollup if room for at least two
                            if (GetRollupCount() > 1)
                            {
                                // Determine drop target index
                                var index = FindSeparatorDroppedIndex();

                                // If not self dropped on self
                                var ourIndex = this.Rollups.Children.IndexOf(rollup);
                                // Nothing moves when no separator was flagged, or when the target
                                // is the separator directly before or after the rollup.
                                if (index >= 0 && ourIndex >= 0 && ourIndex != index + 1 && index != ourIndex + 1)
                                {
                                    // Removing twice at ourIndex - 1 takes out the preceding
                                    // separator and then the rollup. A target after them therefore
                                    // shifts down by 2.
                                    var sep = this.Rollups.Children[ourIndex - 1] as UserControlSeparator;
                                    // Remove self and separator knowing if change is before or after sep
                                    if (index < ourIndex)
                                    {
                                        RemoveRollup(ourIndex - 1);
                                        RemoveRollup(ourIndex - 1);
                                    }
                                    else
                                    {
                                        RemoveRollup(ourIndex - 1);
                                        RemoveRollup(ourIndex - 1);
                                        index -= 2;
                                    }

                                    // Insert at new location
                                    if (index < 0)
                                        index = 0;

                                    // Inserting the rollup and then its separator at index gives
                                    // separator, rollup, dropped separator. For example, moving A
                                    // in [S0, A, S2, B, S4] onto S4 leaves [S2, B, S4] with index
                                    // 2 after removal, and the result is [S2, B, S0, A, S4].
                                    if (index == 0)
                                    {
                                        this.Rollups.Children.Insert(0, rollup);
                                        this.Rollups.Children.Insert(0, sep);
                                    }
                                    else
                                    {
                                        this.Rollups.Children.Insert(index, rollup);
                                        this.Rollups.Children.Insert(index, sep);
                                    }
                                }
                            }
                        }
                        ResetSeparators();
                        return;
                    }
                }
            }

            // Cleanup empty rollups
            var toRemove = new List<UserControlEmpty>();
            // Placeholders are collected first and then removed. This runs before the flagged
            // separator is looked up, so the drop index matches the panel as changed.
            foreach (var child in this.Rollups.Children)
            {
                if (child is UserControlEmpty)
                    toRemove.Add(child as UserControlEmpty);
            }
            foreach (var o in toRemove)
            {
                this.Rollups.Children.Remove(o);
            }

            // Move a rollup (either new or in a different palette)
            // Adding a rollup as new

            var id = rollup.UniqueId;

            // Determine drop target index
            var dropIndex = FindSeparatorDroppedIndex();

            // Add new rollup
            Rollup newRollup = AddRollupFromUniqueId(id, dropIndex, rollup);
            // The flags are cleared, but the separators stay visible.
            ResetSeparators();
            ShowSeparators(true);
            if (newRollup != null)
            {
                newRollup.BringIntoView();
            }
        }

        /// <summary>
        /// Unlike OnDragLeave, this hides the separators without clearing their Dropped flags.
        /// </summary>
        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            ShowSeparators(false);
        }

        /// <summary>
        /// WPF runs a class handler before instance handlers, so the separator's OnDrop has already
        /// set its flag by the time DoDrop looks for it.
        /// </summary>
        private void UserControlSeparatorDrop(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(typeof(Rollup))) return;
            var rollup = e.Data.GetData(typeof(Rollup)) as Rollup;
            if (rollup == null) return;
            DoDrop(rollup, e);
        }

        /// <summary>
        /// Handles a rollup dropped onto another rollup, the sender, and places it using the
        /// separator just before the target.
        /// </summary>
        private void OnRollupDrop(object sender, DragEventArgs arguments)
        {
            var self = sender as Rollup;
            if (self == null) return;

            // Must be a rollup
            if (!arguments.Data.GetDataPresent(typeof(Rollup))) return;
            // Must not be self
            var data = arguments.Data.GetData(typeof(Rollup)) as Rollup;
            Rollup rollup = null;
            // Any other rollup whose unique id is already here ends the handler, so duplicates are
            // not added through this path.
            foreach (var child in Rollups.Children)
            {
                rollup = child as Rollup;
                if (rollup != null && rollup != data && data.UniqueId.ComparesTo(rollup.UniqueId))
                    return;
            }
            if (data == null) return;
            if (self == data) return;

            // The index is -1 when the dragged rollup comes from another palette.
            var index = Rollups.Children.IndexOf(data);
            var ourIndex = Rollups.Children.IndexOf(self);

            var newIndex = ourIndex - 1;
            if (newIndex < 0)
                newIndex = 0;

            // For example, dragging B onto A in [S0, A, S2, B, S4] gives index 3 and newIndex 0.
            // Removal leaves [S0, A, S4], and inserting B and then S2 at 0 gives [S2, B, S0, A,
            // S4].
            if (index >= 0)
            {
                // Moving from our palette
                var sep = this.Rollups.Children[index - 1] as UserControlSeparator;

                // Remove self and separator knowing if change is before or after sep
                if (ourIndex > index)
                {
                    RemoveRollup(index - 1);
                    RemoveRollup(index - 1);
                    ourIndex -= 2;
                }
                else
                {
                    RemoveRollup(index - 1);
                    RemoveRollup(index - 1);
                }

                // Insert at new location
                if (newIndex == 0)
                {
                    this.Rollups.Children.Insert(0, data);
                    this.Rollups.Children.Insert(0, sep);
                }
                else
                {
                    this.Rollups.Children.Insert(newIndex, data);
                    this.Rollups.Children.Insert(newIndex, sep);
                }
            }
            else
            {
                // Moving from other palette
                var id = data.UniqueId;

                // Add new rollup
                var newRollup = CorrectionPalette.BuildRollup(id.ID.GUID);
                if (newRollup == null)
                {
                    return;
                }

                // A fresh rollup is built from the id, with a visible separator in front of it.
                // For example, X dropped onto A in [S0, A, S2] gives [Snew, X, S0, A, S2].
                var sep = GetNewSeparator();
                sep.Visibility = Visibility.Visible;
                // Insert at new location
                if (newIndex == 0)
                {
                    this.Rollups.Children.Insert(0, newRollup);
                    this.Rollups.Children.Insert(0, sep);
                }
                else
                {
                    this.Rollups.Children.Insert(newIndex, newRollup);
                    this.Rollups.Children.Insert(newIndex, sep);
                }
                // After it is in the panel, the new rollup is initialized, copies the dragged
                // rollup's expanded state and gets this drop handler.
                newRollup.InnerInitialization();

                newRollup.IsExpanderExpanded = data.IsExpanderExpanded;

                // Copy drop handler
                newRollup.Drop += OnRollupDrop;

                ResetSeparators();
                newRollup.BringIntoView();
            }
        }
#endregion
    }
}
