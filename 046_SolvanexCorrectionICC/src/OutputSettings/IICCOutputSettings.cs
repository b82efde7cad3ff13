/*
 * Exposes the output rendering intent, typed as the view-model RenderingIntent enum.
 */
using Solvanex.Correction.ICC.ViewModel;

namespace Solvanex.Correction.ICC.OutputSettings {
	public interface IICCOutputSettings {
		RenderingIntent RenderingIntent { get; set; }
	}
}
