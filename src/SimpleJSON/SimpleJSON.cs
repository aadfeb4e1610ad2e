using UnityEngine;
using System.Collections;

//
// SimpleJSON
//
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace SimpleJSON
{
	// Examines the given aJSON string and returns the appropriate type of node (JSONClass or JSONData)
	public static class JSON
	{
		/// <summary>
		/// Convenience entry point that forwards to JSONNode.Parse.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}
	
			

	/// <summary>
	/// A storage for value-key pairs that is mimicking the behaviour of a JavaScript object
	/// </summary>
	public class JSONClass : JSONNode, System.Collections.IEnumerable
	{
		/// <summary>
		/// Dictionary enumeration order is not guaranteed, so the index-based members and ToString
		/// follow whatever order the dictionary yields.
		/// </summary>
		private IDictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		/// <summary>
		/// Default constructor for an empty class
		/// </summary>
		public JSONClass () {}

		/// <summary>
		/// Gets/Sets a node by a string key.
		/// </summary>
		public override JSONNode this[string aKey] {
			get {
				// A missing key yields a JSONLazyCreator bound to this object and key instead of
				// null, so callers can keep indexing without a null check.
				if (m_Dict.ContainsKey(aKey))
					return m_Dict[aKey];
				else
					return new JSONLazyCreator(this, aKey);
			}
			set {
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = value;
				else
					m_Dict.Add(aKey, value);
			}
		}
		
		/// <summary>
		/// Gets/Sets a node by an index. This *may* not work as expected due to the unordered nature of an aJSON object. It could work if you only add items 
		/// and never remove any.
		/// </summary>
		public override JSONNode this[int aIndex] {
			get {
				// Unlike the string indexer, an out-of-range index returns null. ElementAt walks
				// the dictionary, so each index access takes time proportional to Count.
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return null;
				return m_Dict.ElementAt (aIndex).Value;
			}
			set {
				// An out-of-range index is ignored. Otherwise the key at that position stays and
				// only its value is replaced.
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return;
				string key = m_Dict.ElementAt (aIndex).Key;
				m_Dict [key] = value;
			}
		}
		
		/// <summary>
		/// The amount of childs in this aJSON class.
		/// </summary>
		public override int Count {
			get {
				return m_Dict.Count;
			}
		}

		/// <summary>
		/// Add a pair with the given key and value.
		/// </summary>
		public override void Add (string aKey, JSONNode aItem) {
			// A null or empty key is replaced by a fresh GUID, so keyless additions never
			// overwrite an existing entry.
			if (!string.IsNullOrEmpty(aKey)) {
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = aItem;
				else
					m_Dict.Add (aKey, aItem);
			}
			else
				m_Dict.Add (Guid.NewGuid().ToString(), aItem);
		}
		
		/// <summary>
		/// Remove an entry by a given key name
		/// </summary>
		public override JSONNode Remove (string aKey)
		{
			if (!m_Dict.ContainsKey(aKey))
				return null;
			JSONNode tmp = m_Dict[aKey];
			m_Dict.Remove(aKey);
			return tmp;
		}
		
		/// <summary>
		/// Remove an entry by a numeric index
		/// </summary>
		public override JSONNode Remove (int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Dict.Count)
				return null;
			var item = m_Dict.ElementAt (aIndex);
			m_Dict.Remove(item.Key);
			return item.Value;
		}
		
		/// <summary>
		/// Remove the passed aJSON node
		/// </summary>
		public override JSONNode Remove (JSONNode aNode) {
			try
			{
				// First throws when nothing matches, and the catch turns that into a null return.
				// Only the first matching entry is removed.
				var item = m_Dict.Where(k => k.Value == aNode).First();
				m_Dict.Remove(item.Key);
				return aNode;
			}
			catch
			{
				return null;
			}
		}
		
		/// <summary>
		/// Returns a collection of all childs. This enables the use of enumerations and foreach.
		/// </summary>
		public override IEnumerable<JSONNode> Childs {
			get {
				foreach (KeyValuePair<string, JSONNode> N in m_Dict)
					yield return N.Value;
			}
		}

		/// <summary>
		/// Returns an enumerator of all key-value pairs.
		/// </summary>
		public IEnumerator GetEnumerator () {
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
				yield return N;
		}
		

		/// <summary>
		/// Returns the aJSON string representation of this class
		/// </summary>
		public override string ToString () {
			string result = "{";
			foreach (var N in m_Dict)
			{
				// "{" alone is one character long, so a separator goes before every entry except
				// the first.
				if (result.Length > 2)
					result += ", ";
				result += "\"" + Escape(N.Key) + "\":" + N.Value.ToString();
			}
			result += "}";
			return result;
		}
		
		/// <summary>
		/// Returns the aJSON string representation of this class in a formated multi line way
		/// </summary>
		public override string ToString (string aPrefix) {
			string result = "{ ";
			foreach (var N in m_Dict)
			{
				// The same rule applies here, using the two-character "{ " start.
				if (result.Length > 3)
					result += ", ";
				result += "\n" + aPrefix + "   ";
				result += "\"" + Escape(N.Key) + "\" : " + N.Value.ToString(aPrefix+"   ");
			}
			result += "\n" + aPrefix + "}";
			return result;
		}

		public override void Serialize (System.IO.BinaryWriter aWriter) {
			// Layout is a tag byte, the entry count, then each key followed by its child's own
			// serialization. A reader must consume them in this order.
			aWriter.Write((byte)JSONBinaryTag.Class);
			aWriter.Write(m_Dict.Count);
			foreach (string K in m_Dict.Keys)
			{
				aWriter.Write(K);
				m_Dict[K].Serialize(aWriter);
			}
		}
	}
}
