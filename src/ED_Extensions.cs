using System;
using System.Collections.Generic;
using UnityEngine;

public static class ED_Extensions
{
    /// <summary>
    /// Sets the value for the key, adding the key if it is missing.
    /// </summary>
    /// <typeparam name="TKey">The type of the key.</typeparam>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    /// <param name="dictionary">The dictionary.</param>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    /// <returns>The same dictionary.</returns>
    public static Dictionary<TKey, TValue> AddOrUpdate<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        dictionary[key] = value;
        return dictionary;
    }

	/// <summary>
	/// Replaces every line or paragraph break with a single space. CRLF is replaced first so it
	/// becomes one space, not two. Null and empty input are returned unchanged.
	/// </summary>
	public static string RemoveLineEndings(this string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return value;
		}
		// These are U+2028 and U+2029, the Unicode line and paragraph separators.
		string lineSeparator = ((char)0x2028).ToString();
		string paragraphSeparator = ((char)0x2029).ToString();

		return value.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace(lineSeparator, " ").Replace(paragraphSeparator, " ");
	}
}
