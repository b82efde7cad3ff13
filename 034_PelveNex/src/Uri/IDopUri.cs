/*
 * Contracts for a URI giving its encoded text, scheme, key/value query pairs, a local flag and
 * lookup by key.
 */
using System.Collections.Generic;

namespace PelveNex.Uri
{
	public interface IDopUri
	{
		string EncodedUri { get; }
		string Scheme { get; }
		IEnumerable<IDopUriQuery> Query { get; }
		bool IsLocal { get; }
		string ToString();
		string GetQueryValue(string key);
	}

	public interface IDopUriQuery
	{
		string Key { get; }
		string Value { get; }
		string ToString();
	}
}
