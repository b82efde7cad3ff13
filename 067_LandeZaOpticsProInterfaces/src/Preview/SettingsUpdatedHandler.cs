/*
 * Callback receiving named feedback values and the UpdateSource behind the update.
 */
using System.Collections.Generic;

namespace LandeZa.OpticsPro.Interfaces.Preview
{
	public delegate void SettingsUpdatedHandler(IDictionary<string, object> feedbackValues, UpdateSource updateSource);
}
