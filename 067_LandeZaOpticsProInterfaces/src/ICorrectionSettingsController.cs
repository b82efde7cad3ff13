/*
 * Disposable controller over one ICustomizeContextSource. It applies correction settings, reads
 * feedback values per correction type, resets, and groups edits into transactions with undo and
 * redo. The transaction and undo/redo calls default propagateToSelection to true, while
 * ApplyCorrectionSettings requires it.
 */
namespace LandeZa.OpticsPro.Interfaces
{
	using PelveNex.CorrectionEngine.Settings.Interfaces;
	using System;
	using System.Linq.Expressions;

	public interface ICorrectionSettingsController : IDisposable
	{
		#region Events

		event ValueChangedHandler ValueChanged;

		event FeedbackValuesChangedHandler FeedbackValuesChanged;

		event Action SourceItemStateChanged;

		#endregion Events

		#region Properties

		ICustomizeContextSource Source { get; }

		SourceItemState SourceItemState { get; }

		bool CanReset { get; }

		#endregion Properties

		#region Methods

		void ApplyCorrectionSettings(ICorrectionSettings settings, bool propagateToSelection);

		/// <summary>
		/// The property is given as an expression tree over TCorrection, so a lambda such as c
		/// =&gt; c.SomeProperty names the property rather than reading it. The result follows the
		/// bool-plus-out Try pattern.
		/// </summary>
		bool TryGetFeedbackValue<TCorrection>(Expression<Func<TCorrection, object>> property, out object value) where TCorrection : IBaseCorrection;

		void Reset();

		bool IsInTransaction { get; }

		void BeginTransaction(bool propagateToSelection = true);

		void EndTransaction();

		bool CanUndo(bool propagateToSelection = true);

		bool CanRedo(bool propagateToSelection = true);

		bool Undo(bool propagateToSelection = true);

		bool Redo(bool propagateToSelection = true);

		#endregion Methods
	}
}
