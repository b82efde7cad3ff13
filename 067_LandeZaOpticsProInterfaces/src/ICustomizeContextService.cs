/*
 * Exported service that holds the current ICustomizeContext and builds contexts and sources for
 * items. It applies presets either to the current context or to a given one, and can switch, empty
 * or reload the context with undo and redo. CustomizeContextChanged is paired with a settable
 * IsContextChangedEventEnabled flag.
 */
namespace LandeZa.OpticsPro.Interfaces
{
	using PelveNex.Extensibility;
	using PelveNex.Extensibility.Attributes;
	using System.Collections.Generic;

	[ExportModuleType]
	public interface ICustomizeContextService : IService
	{
		#region Events

		event CustomizeContextChangedHandler CustomizeContextChanged;

		#endregion Events

		#region Properties

		bool CanUndo { get; }

		bool CanRedo { get; }

		ICustomizeContext Context { get; }

		bool IsContextChangedEventEnabled { get; set; }

		#endregion Properties

		#region Methods

		ICustomizeContext GetContext(ICustomizeContextSource source);

		ICustomizeContextSource GetDopItemSource(IDopItem item);

		IEnumerable<ICustomizeContext> GetSelectedItemsContexts();

		void ApplySettingsToContext(IPreset preset);

		void ApplySettingsToContext(ICustomizeContext appliedContext, IPreset preset);

		void UpdateContext(ICustomizeContextSource newSource);

		void SetEmptyContext();

		void ReloadContext();

		void Undo();

		void Redo();

		#endregion Methods
	}
}
