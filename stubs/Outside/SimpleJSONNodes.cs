// Stand-in for the part of SimpleJSON that src/SimpleJSON/SimpleJSON.cs lacks: JSONNode, JSONArray,
// JSONData, JSONLazyCreator, JSONBinaryTag and the JSON parser.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
	public enum JSONBinaryTag
	{
		Array = 1,
		Class = 2,
		Value = 3
	}

	public class JSONNode
	{
		public virtual void Add (string aKey, JSONNode aItem) {}
		public virtual void Add (JSONNode aItem) { Add("", aItem); }

		public virtual JSONNode this[string aKey] { get { return null; } set {} }
		public virtual JSONNode this[int aIndex] { get { return null; } set {} }

		public virtual string Value { get { return ""; } }
		public virtual int Count { get { return 0; } }

		public virtual JSONNode Remove (string aKey) { return null; }
		public virtual JSONNode Remove (int aIndex) { return null; }
		public virtual JSONNode Remove (JSONNode aNode) { return aNode; }

		public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

		public override string ToString () { return ""; }
		public virtual string ToString (string aPrefix) { return ToString(); }

		public virtual void Serialize (BinaryWriter aWriter) {}

		public virtual double AsDouble {
			get {
				double d;
				if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					return d;
				return 0.0;
			}
		}

		public virtual JSONArray AsArray { get { return this as JSONArray; } }

		public static implicit operator string (JSONNode d)
		{
			return (d == null) ? null : d.Value;
		}

		// A missing key (JSONLazyCreator) counts as null.
		public static bool operator == (JSONNode a, object b)
		{
			if (ReferenceEquals(a, b))
				return true;
			bool aNull = ReferenceEquals(a, null) || a is JSONLazyCreator;
			bool bNull = ReferenceEquals(b, null) || b is JSONLazyCreator;
			return aNull && bNull;
		}

		public static bool operator != (JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals (object obj)
		{
			return this == obj;
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode();
		}

		public static string Escape (string aText)
		{
			if (aText == null)
				return "";
			StringBuilder sb = new StringBuilder(aText.Length + 8);
			foreach (char c in aText)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}

		public static JSONNode Parse (string aJSON)
		{
			return new JSONParser(aJSON).ParseDocument();
		}
	}

	/// <summary>
	/// An ordered list of nodes, a JSON array.
	/// </summary>
	public class JSONArray : JSONNode, IEnumerable
	{
		private List<JSONNode> m_List = new List<JSONNode>();

		// Reading past the end gives a node that counts as null.
		public override JSONNode this[int aIndex] {
			get {
				if (aIndex < 0 || aIndex >= m_List.Count)
					return new JSONLazyCreator(this);
				return m_List[aIndex];
			}
		}

		public override int Count {
			get { return m_List.Count; }
		}

		// An array has no keys: reading gives a null node.
		public override JSONNode this[string aKey] {
			get { return new JSONLazyCreator(this); }
		}

		public override void Add (string aKey, JSONNode aItem)
		{
			m_List.Add(aItem);
		}

		public override IEnumerable<JSONNode> Childs {
			get {
				foreach (JSONNode N in m_List)
					yield return N;
			}
		}

		public IEnumerator GetEnumerator ()
		{
			foreach (JSONNode N in m_List)
				yield return N;
		}

		public override string ToString ()
		{
			StringBuilder sb = new StringBuilder("[");
			for (int i = 0; i < m_List.Count; i++)
			{
				if (i > 0)
					sb.Append(", ");
				sb.Append(ToJson(m_List[i], null));
			}
			sb.Append("]");
			return sb.ToString();
		}

		public override string ToString (string aPrefix)
		{
			StringBuilder sb = new StringBuilder("[ ");
			for (int i = 0; i < m_List.Count; i++)
			{
				if (i > 0)
					sb.Append(", ");
				sb.Append("\n").Append(aPrefix).Append("   ");
				sb.Append(ToJson(m_List[i], aPrefix + "   "));
			}
			sb.Append("\n").Append(aPrefix).Append("]");
			return sb.ToString();
		}

		public override void Serialize (BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Array);
			aWriter.Write(m_List.Count);
			foreach (JSONNode N in m_List)
				N.Serialize(aWriter);
		}

		// A null element is written as JSON null.
		private static string ToJson (JSONNode aNode, string aPrefix)
		{
			if (ReferenceEquals(aNode, null))
				return "null";
			return aPrefix == null ? aNode.ToString() : aNode.ToString(aPrefix);
		}
	}

	/// <summary>
	/// A single value: a string, a number, true/false, or JSON null (Value is null).
	/// </summary>
	public class JSONData : JSONNode
	{
		private string m_Data;
		// False for numbers, true/false and null, which are written without quotes.
		private bool m_IsString;

		public JSONData (string aData) { m_Data = aData; m_IsString = aData != null; }

		private JSONData (string aToken, bool aIsString) { m_Data = aToken; m_IsString = aIsString; }

		// A number, true, false or null as it appeared in the text.
		internal static JSONData FromToken (string aToken)
		{
			return new JSONData(aToken, false);
		}

		public override string Value {
			get { return m_Data; }
		}

		public override string ToString ()
		{
			if (m_Data == null)
				return "null";
			if (m_IsString)
				return "\"" + Escape(m_Data) + "\"";
			return m_Data;
		}

		public override void Serialize (BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Value);
			aWriter.Write(m_Data ?? "");
		}
	}

	/// <summary>
	/// What indexing gives for a key or index that is not there. It equals null.
	/// </summary>
	public class JSONLazyCreator : JSONNode
	{
		public JSONLazyCreator (JSONNode aNode)
		{
		}

		public JSONLazyCreator (JSONNode aNode, string aKey)
		{
		}

		public override JSONNode this[int aIndex] {
			get { return new JSONLazyCreator(this); }
		}

		public override JSONNode this[string aKey] {
			get { return new JSONLazyCreator(this, aKey); }
		}
	}

	/// <summary>
	/// Reads JSON text (RFC 8259) into nodes.
	/// </summary>
	internal class JSONParser
	{
		private readonly string m_Text;
		private int m_Pos;

		public JSONParser (string aText)
		{
			m_Text = aText ?? "";
		}

		public JSONNode ParseDocument ()
		{
			SkipWhitespace();
			JSONNode node = ParseValue();
			SkipWhitespace();
			if (m_Pos < m_Text.Length)
				throw Error("unexpected text after the value");
			return node;
		}

		private FormatException Error (string aMessage)
		{
			return new FormatException("JSON Parse: " + aMessage + " at position " + m_Pos);
		}

		private void SkipWhitespace ()
		{
			while (m_Pos < m_Text.Length)
			{
				char c = m_Text[m_Pos];
				if (c != ' ' && c != '\t' && c != '\n' && c != '\r')
					break;
				m_Pos++;
			}
		}

		private JSONNode ParseValue ()
		{
			if (m_Pos >= m_Text.Length)
				throw Error("unexpected end of text");
			char c = m_Text[m_Pos];
			switch (c)
			{
				case '{': return ParseObject();
				case '[': return ParseArray();
				case '"': return new JSONData(ParseString());
				case 't': return ParseLiteral("true");
				case 'f': return ParseLiteral("false");
				case 'n': return ParseLiteral("null");
			}
			if (c == '-' || (c >= '0' && c <= '9'))
				return ParseNumber();
			throw Error("unexpected character '" + c + "'");
		}

		private JSONNode ParseObject ()
		{
			JSONClass obj = new JSONClass();
			m_Pos++;
			SkipWhitespace();
			if (Peek() == '}')
			{
				m_Pos++;
				return obj;
			}
			while (true)
			{
				SkipWhitespace();
				if (Peek() != '"')
					throw Error("expected a key");
				string key = ParseString();
				SkipWhitespace();
				Expect(':');
				SkipWhitespace();
				// The indexer keeps an empty key as it is; a repeated key keeps the last value.
				obj[key] = ParseValue();
				SkipWhitespace();
				char c = Peek();
				m_Pos++;
				if (c == '}')
					return obj;
				if (c != ',')
					throw Error("expected ',' or '}'");
			}
		}

		private JSONNode ParseArray ()
		{
			JSONArray arr = new JSONArray();
			m_Pos++;
			SkipWhitespace();
			if (Peek() == ']')
			{
				m_Pos++;
				return arr;
			}
			while (true)
			{
				SkipWhitespace();
				arr.Add(ParseValue());
				SkipWhitespace();
				char c = Peek();
				m_Pos++;
				if (c == ']')
					return arr;
				if (c != ',')
					throw Error("expected ',' or ']'");
			}
		}

		private string ParseString ()
		{
			m_Pos++;
			StringBuilder sb = new StringBuilder();
			while (true)
			{
				if (m_Pos >= m_Text.Length)
					throw Error("unterminated string");
				char c = m_Text[m_Pos++];
				if (c == '"')
					return sb.ToString();
				if (c < ' ')
					throw Error("control character in string");
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (m_Pos >= m_Text.Length)
					throw Error("unterminated string");
				char e = m_Text[m_Pos++];
				switch (e)
				{
					case '"': sb.Append('"'); break;
					case '\\': sb.Append('\\'); break;
					case '/': sb.Append('/'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'u':
						int code;
						if (m_Pos + 4 > m_Text.Length ||
							!int.TryParse(m_Text.Substring(m_Pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
							throw Error("bad \\u escape");
						// Surrogate pairs arrive as two escapes and are joined by appending both halves.
						sb.Append((char)code);
						m_Pos += 4;
						break;
					default:
						throw Error("bad escape '\\" + e + "'");
				}
			}
		}

		private JSONNode ParseNumber ()
		{
			int start = m_Pos;
			if (Peek() == '-')
				m_Pos++;
			if (Peek() == '0')
				m_Pos++;
			else if (!ReadDigits())
				throw Error("bad number");
			if (Peek() == '.')
			{
				m_Pos++;
				if (!ReadDigits())
					throw Error("bad number");
			}
			if (Peek() == 'e' || Peek() == 'E')
			{
				m_Pos++;
				if (Peek() == '+' || Peek() == '-')
					m_Pos++;
				if (!ReadDigits())
					throw Error("bad number");
			}
			return JSONData.FromToken(m_Text.Substring(start, m_Pos - start));
		}

		private bool ReadDigits ()
		{
			int start = m_Pos;
			while (m_Pos < m_Text.Length && m_Text[m_Pos] >= '0' && m_Text[m_Pos] <= '9')
				m_Pos++;
			return m_Pos > start;
		}

		private JSONNode ParseLiteral (string aWord)
		{
			if (string.CompareOrdinal(m_Text, m_Pos, aWord, 0, aWord.Length) != 0)
				throw Error("unexpected word");
			m_Pos += aWord.Length;
			return JSONData.FromToken(aWord == "null" ? null : aWord);
		}

		private char Peek ()
		{
			return m_Pos < m_Text.Length ? m_Text[m_Pos] : '\0';
		}

		private void Expect (char c)
		{
			if (Peek() != c)
				throw Error("expected '" + c + "'");
			m_Pos++;
		}
	}
}
