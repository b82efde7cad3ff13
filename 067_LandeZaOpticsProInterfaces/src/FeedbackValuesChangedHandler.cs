/*
 * Callback signature that carries string lists keyed by Type, plus the UpdateSource the change
 * came from.
 */
namespace LandeZa.OpticsPro.Interfaces
{
	using LandeZa.OpticsPro.Interfaces.Preview;
	using System;
	using System.Collections.Generic;
	

    public delegate void FeedbackValuesChangedHandler(Dictionary<Type, List<string>> parameters, UpdateSource updateSource);
}
