/*
 * Pairs each stored dust target with a PathControl that draws and hit-tests it, and keeps the
 * pairs in step with the correction settings. The pairs live in a dictionary that is always
 * accessed under a lock on itself. A new stroke runs through BeginNewPath, any number of
 * UpdateNewPath calls, and then CommitNewPath. CommitNewPath adds the pair and writes every target
 * key back through the settings controller. A settings change for IDustCorrection rebuilds the
 * dictionary from the stored list, and a projection change invalidates the cached geometry of
 * every path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using PelveNex.Extensions;
using PelveNex.GPU;
using PelveNex.UI.UI.Tools;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using Solvanex.Correction.Dust.Interfaces;
using Solvanex.Correction.Dust.ViewModel;

namespace Solvanex.Correction.Dust.PreviewTools
{
	public class DustToolContext : PreviewToolContext
	{
		readonly CorrectionSettingsController correctionSettingsController;
		/// <summary>
		/// SaveTargets writes these keys in sequence, and LoadTargets compares them in sequence.
		/// Every read and write takes lock(targets).
		/// </summary>
		readonly IDictionary<DustTarget, PathControl> targets = new Dictionary<DustTarget, PathControl>();
		readonly DustPreferencesViewModel dustPreferencesViewModel;
		/// <summary>
		/// Non-null only between BeginNewPath and CommitNewPath. The stroke in progress stays
		/// outside the dictionary, so it is neither saved nor hit-tested until it is committed.
		/// </summary>
		DustTarget currentTarget;
		PathControl currentPath;

		public DustToolContext(ICustomizeContextService customizeContextService, DisplayArea displayArea, IDustPreferencesController dustPreferencesController)
			: base(displayArea)
		{
			if (customizeContextService == null)
			{
				throw new ArgumentNullException(nameof(customizeContextService));
			}
			if (displayArea == null)
			{
				throw new ArgumentNullException(nameof(displayArea));
			}
			if (dustPreferencesController == null)
			{
				throw new ArgumentNullException(nameof(dustPreferencesController));
			}

			// ICustomizeContextService.Context may be null
			if (customizeContextService.Context != null)
			{
				// Without a context the controller stays null. Saving, loading and the settings
				// subscription are then all skipped, so paths exist only in memory.
				correctionSettingsController = (CorrectionSettingsController)customizeContextService.Context.Controller;
			}
			dustPreferencesViewModel = new DustPreferencesViewModel(dustPreferencesController);

			RegisterEvents();
			// Builds the initial controls from the stored targets. With no controller the
			// dictionary starts empty.
			LoadTargets();
		}

		public override void Dispose()
		{
			dustPreferencesViewModel.Cleanup();
			// Removes both handlers so the controller and the projection context stop calling into
			// a disposed context.
			UnregisterEvents();
			base.Dispose();
		}

		public bool IsDrawingNewPath
		{
			get { return currentPath != null; }
		}

		public void BeginNewPath(int diameter)
		{
			if (currentPath != null)
			{
				throw new InvalidOperationException("The new path has already been started.");
			}

			currentTarget = new DustTarget(diameter);
			// The diameter is fixed when the target is created. Points arrive later through
			// UpdateNewPath.
			currentPath = new PathControl(AreaDown, currentTarget, dustPreferencesViewModel);
			currentPath.IsSelected = true;
			// Marked explicitly visible so the stroke shows while it is being drawn, even when the
			// ShowPaths preference is off.
			currentPath.IsVisible = true;
		}

		public void UpdateNewPath(Point screenMousePoint)
		{
			if (currentPath == null)
			{
				throw new InvalidOperationException("The path is not being edited.");
			}

			currentPath.AddPoint(AreaDown, screenMousePoint);
		}

		public void CommitNewPath()
		{
			if (currentPath == null)
			{
				throw new InvalidOperationException("The path is not being edited.");
			}

			currentPath.FinalizePath();
			lock (targets)
			{
				// Dictionary.Add throws if an equal key is already present.
				targets.Add(currentTarget, currentPath);
			}
			// Clears only the explicit flag. The committed path still shows if ShowPaths is on,
			// because PathControl.IsVisible also reads that preference.
			currentPath.IsVisible = false;
			currentTarget = null;
			currentPath = null;

			// If saving raises ValueChanged, LoadTargets finds equal lists and keeps the existing
			// controls and their selection.
			SaveTargets();
		}

		public void DeselectAllPaths()
		{
			lock (targets)
			{
				targets.Values.ForEach(x => x.IsSelected = false);
			}
		}

		public bool RemoveAllPaths()
		{
			lock (targets)
			{
				if (targets.Any())
				{
					targets.Clear();
					// SaveTargets takes the same lock again, which a Monitor allows on the owning
					// thread.
					SaveTargets();
					return true;
				}
			}
			return false;
		}

		public bool RemoveAllSelectedPaths()
		{
			lock (targets)
			{
				// Only paths that are both selected and visible are removed. ToArray takes the
				// keys before the dictionary is modified.
				var targetsToRemove = targets.Where(x => x.Value.IsSelected && x.Value.IsVisible).Select(x => x.Key).ToArray();
				if (targetsToRemove.Any())
				{
					targetsToRemove.ForEach(x => targets.Remove(x));
					SaveTargets();
					return true;
				}
			}
			return false;
		}

		public void SelectPath(int step)
		{
			lock (targets)
			{
				// using only visible paths
				var visiblePaths = targets.Values.Where(x => x.IsVisible).ToArray();
				if (visiblePaths.Length > 0)
				{
					var index = Array.FindIndex(targets.Values.ToArray(), x => x.IsSelected);
					// DeselectAllPaths re-enters the lock already held here.
					DeselectAllPaths();
					index = (index == -1) ? 0 : index; // prevent from starting from -1 if no selected item exists
					// Wraps around in both directions. With three visible paths, index 2 and step
					// 1 gives (2+1+3)%3 = 0; index 0 and step -1 gives (0-1+3)%3 = 2.
					visiblePaths[((index + step) + visiblePaths.Length) % visiblePaths.Length].IsSelected = true;
				}
			}
		}

		public PathControl GetPathUnderMouse(Point screenMousePoint)
		{
			lock (targets)
			{
				// Returns the first control in dictionary order whose segments pass near the
				// point, or null when none does.
				return targets.Values.FirstOrDefault(path => path.IsOverPath(AreaDown, screenMousePoint));
			}
		}

		public void DrawPaths(Connection gpuConnection)
		{
			if (gpuConnection == null)
			{
				throw new ArgumentNullException("gpuConnection");
			}

			lock (targets)
			{
				foreach (var path in targets.Values)
				{
					path.Draw(gpuConnection, AreaDown);
				}
			}
			// The stroke in progress is drawn last, on top, and is read outside the lock because
			// it is not in the dictionary.
			if (currentPath != null)
			{
				currentPath.Draw(gpuConnection, AreaDown);
			}
		}

		void InvalidatePaths()
		{
			lock (targets)
			{
				foreach (var path in targets.Values)
				{
					path.Invalidate();
				}
			}
			if (currentPath != null)
			{
				currentPath.Invalidate();
			}
		}

		void RegisterEvents()
		{
			if (correctionSettingsController != null)
			{
				correctionSettingsController.ValueChanged += OnSettingsChanged;
			}
			// Projection changes alter where stored points land, so each path's cached output
			// positions must be rebuilt.
			AreaDown.ViewerContext.CorrectedItem.ProjectionContext.Changed += OnProjectionContextChanged;
		}

		void UnregisterEvents()
		{
			if (correctionSettingsController != null)
			{
				correctionSettingsController.ValueChanged -= OnSettingsChanged;
			}
			AreaDown.ViewerContext.CorrectedItem.ProjectionContext.Changed -= OnProjectionContextChanged;
		}

		void OnSettingsChanged(Type correctionType, string propertyName, bool isUndoRedoTransaction)
		{
			// when changing the project or doing an undo-redo we need to update paths
			if (correctionType == typeof(IDustCorrection))
			{
				LoadTargets();
			}
		}

		void OnProjectionContextChanged()
		{
			InvalidatePaths();
		}

		void SaveTargets()
		{
			lock (targets)
			{
				if (correctionSettingsController != null)
				{
					// Stores a new list built from the current keys rather than the dictionary's
					// key collection.
					correctionSettingsController.SetValue<IDustCorrection>(c => c.Targets, targets.Keys.ToList(), true, true);
				}
			}
		}

		void LoadTargets()
		{
			if (correctionSettingsController != null)
			{
				var optimTargets = correctionSettingsController.GetValueOrDefault<IDustCorrection, List<DustTarget>>(c => c.Targets);
				lock (targets)
				{
					// Rebuilding only when the stored list differs keeps the existing controls,
					// their selection and their caches.
					if (!AreTargetsListsEqual(targets.Keys, optimTargets))
					{
						targets.Clear();
						if (optimTargets.Any())
						{
							optimTargets.ForEach(storedTarget => targets.Add(storedTarget, new PathControl(AreaDown, storedTarget, dustPreferencesViewModel)));
							// After a rebuild the last target is selected, giving SelectPath a
							// starting point.
							targets.Values.Last().IsSelected = true;
						}
					}
				}
			}
		}

		bool AreTargetsListsEqual(IEnumerable<DustTarget> targets1, IEnumerable<DustTarget> targets2)
		{
			if (targets1.Count() != targets2.Count())
			{
				return false;
			}

			// Compares pairs in order with DustTarget.Equals. The count check is needed because
			// Zip stops at the shorter sequence: [A,B] against [A,B,C] would otherwise give only
			// true pairs.
			return targets1.Zip(targets2, (x, y) => x.Equals(y)).All(x => x);
		}
	}
}
