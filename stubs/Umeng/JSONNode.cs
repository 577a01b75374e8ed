// Stand-in for the JSON node family of the Umeng SDK: the JSONNode base that src/Umeng/JSONObject.cs
// derives from, the array, value, null and lazy nodes, and a parser that builds real trees from
// JSON text (objects as JSONObject).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Umeng
{
	public enum JSONNodeType
	{
		Array,
		Object,
		String,
		Number,
		NullValue,
		Boolean,
		None
	}

	/// <summary>
	/// First byte of each node's binary form.
	/// </summary>
	public enum JSONBinaryTag : byte
	{
		Array = 1,
		Object = 2,
		String = 3,
		Number = 4,
		Boolean = 5,
		Null = 6
	}

	public abstract class JSONNode
	{
		public abstract JSONNodeType Tag { get; }

		public virtual bool IsObject
		{
			get { return false; }
		}

		public virtual JSONNode this[string aKey]
		{
			get { return null; }
			set { }
		}

		public virtual JSONNode this[int aIndex]
		{
			get { return null; }
			set { }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual void Add(string aKey, JSONNode aItem) { }

		public virtual JSONNode Remove(string aKey)
		{
			return null;
		}

		public virtual JSONNode Remove(int aIndex)
		{
			return null;
		}

		public virtual JSONNode Remove(JSONNode aNode)
		{
			return null;
		}

		public virtual IEnumerable<JSONNode> Children
		{
			get { yield break; }
		}

		/// <summary>
		/// Indented form: aIndent is one level, aPrefix the indent the node already stands at.
		/// </summary>
		internal abstract string ToString(string aIndent, string aPrefix);

		public abstract void Serialize(BinaryWriter aWriter);

		public static string Escape(string aText)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in aText)
			{
				switch (c)
				{
				case '\\': sb.Append("\\\\"); break;
				case '"': sb.Append("\\\""); break;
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

		/// <summary>
		/// Parses JSON text; malformed text throws FormatException.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			int i = 0;
			JSONNode node = ParseValue(aJSON, ref i);
			SkipSpace(aJSON, ref i);
			if (i != aJSON.Length)
				throw new FormatException("JSON: unexpected text at " + i);
			return node;
		}

		private static JSONNode ParseValue(string s, ref int i)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length)
				throw new FormatException("JSON: unexpected end");
			char c = s[i];
			if (c == '{')
			{
				JSONObject obj = new JSONObject();
				i++;
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == '}')
				{
					i++;
					return obj;
				}
				while (true)
				{
					SkipSpace(s, ref i);
					string key = ParseString(s, ref i);
					SkipSpace(s, ref i);
					Expect(s, ref i, ':');
					// The indexer, not Add: Add gives an empty key a generated one.
					obj[key] = ParseValue(s, ref i);
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',')
						i++;
					else
					{
						Expect(s, ref i, '}');
						return obj;
					}
				}
			}
			if (c == '[')
			{
				JSONArray arr = new JSONArray();
				i++;
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == ']')
				{
					i++;
					return arr;
				}
				while (true)
				{
					arr.Add(null, ParseValue(s, ref i));
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',')
						i++;
					else
					{
						Expect(s, ref i, ']');
						return arr;
					}
				}
			}
			if (c == '"')
				return new JSONValue(ParseString(s, ref i), JSONNodeType.String);
			if (Literal(s, ref i, "true"))
				return new JSONValue("true", JSONNodeType.Boolean);
			if (Literal(s, ref i, "false"))
				return new JSONValue("false", JSONNodeType.Boolean);
			if (Literal(s, ref i, "null"))
				return new JSONNull();
			int start = i;
			while (i < s.Length && "+-.eE0123456789".IndexOf(s[i]) >= 0)
				i++;
			string number = s.Substring(start, i - start);
			double d;
			if (number.Length == 0 || !double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				throw new FormatException("JSON: unexpected text at " + start);
			return new JSONValue(number, JSONNodeType.Number);
		}

		private static string ParseString(string s, ref int i)
		{
			Expect(s, ref i, '"');
			StringBuilder sb = new StringBuilder();
			while (true)
			{
				if (i >= s.Length)
					throw new FormatException("JSON: unterminated string");
				char c = s[i++];
				if (c == '"')
					return sb.ToString();
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (i >= s.Length)
					throw new FormatException("JSON: unterminated string");
				c = s[i++];
				switch (c)
				{
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'u':
					if (i + 4 > s.Length)
						throw new FormatException("JSON: bad \\u escape");
					sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
					i += 4;
					break;
				default: sb.Append(c); break;
				}
			}
		}

		private static void SkipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
				i++;
		}

		private static void Expect(string s, ref int i, char c)
		{
			if (i >= s.Length || s[i] != c)
				throw new FormatException("JSON: expected '" + c + "' at " + i);
			i++;
		}

		private static bool Literal(string s, ref int i, string word)
		{
			if (string.CompareOrdinal(s, i, word, 0, word.Length) != 0)
				return false;
			i += word.Length;
			return true;
		}
	}

	public class JSONArray : JSONNode
	{
		private List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNodeType Tag
		{
			get { return JSONNodeType.Array; }
		}

		public override JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex < 0 || aIndex >= m_List.Count)
					return null;
				return m_List[aIndex];
			}
			set
			{
				if (aIndex < 0 || aIndex >= m_List.Count)
					return;
				m_List[aIndex] = value ?? new JSONNull();
			}
		}

		public override int Count
		{
			get { return m_List.Count; }
		}

		/// <summary>
		/// Appends; an array has no keys, so aKey is not used.
		/// </summary>
		public override void Add(string aKey, JSONNode aItem)
		{
			m_List.Add(aItem ?? new JSONNull());
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_List.Count)
				return null;
			JSONNode tmp = m_List[aIndex];
			m_List.RemoveAt(aIndex);
			return tmp;
		}

		public override JSONNode Remove(JSONNode aNode)
		{
			return m_List.Remove(aNode) ? aNode : null;
		}

		public override IEnumerable<JSONNode> Children
		{
			get { return m_List; }
		}

		public override string ToString()
		{
			List<string> items = new List<string>();
			foreach (JSONNode N in m_List)
				items.Add(N.ToString());
			return "[" + string.Join(", ", items) + "]";
		}

		internal override string ToString(string aIndent, string aPrefix)
		{
			List<string> items = new List<string>();
			foreach (JSONNode N in m_List)
				items.Add("\n" + aPrefix + aIndent + N.ToString(aIndent, aPrefix + aIndent));
			return "[ " + string.Join(", ", items) + "\n" + aPrefix + "]";
		}

		public override void Serialize(BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Array);
			aWriter.Write(m_List.Count);
			foreach (JSONNode N in m_List)
				N.Serialize(aWriter);
		}
	}

	/// <summary>
	/// A string, number or boolean, kept as its text.
	/// </summary>
	public class JSONValue : JSONNode
	{
		private string m_Data;
		private JSONNodeType m_Tag;

		public JSONValue(string aData, JSONNodeType aTag)
		{
			m_Data = aData;
			m_Tag = aTag;
		}

		public override JSONNodeType Tag
		{
			get { return m_Tag; }
		}

		public override string ToString()
		{
			if (m_Tag == JSONNodeType.String)
				return "\"" + Escape(m_Data) + "\"";
			return m_Data;
		}

		internal override string ToString(string aIndent, string aPrefix)
		{
			return ToString();
		}

		public override void Serialize(BinaryWriter aWriter)
		{
			if (m_Tag == JSONNodeType.Number)
			{
				aWriter.Write((byte)JSONBinaryTag.Number);
				aWriter.Write(double.Parse(m_Data, CultureInfo.InvariantCulture));
			}
			else if (m_Tag == JSONNodeType.Boolean)
			{
				aWriter.Write((byte)JSONBinaryTag.Boolean);
				aWriter.Write(m_Data == "true");
			}
			else
			{
				aWriter.Write((byte)JSONBinaryTag.String);
				aWriter.Write(m_Data);
			}
		}
	}

	public class JSONNull : JSONNode
	{
		public override JSONNodeType Tag
		{
			get { return JSONNodeType.NullValue; }
		}

		public override string ToString()
		{
			return "null";
		}

		internal override string ToString(string aIndent, string aPrefix)
		{
			return "null";
		}

		public override void Serialize(BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Null);
		}
	}

	/// <summary>
	/// Stands for a key its object does not hold; writing through it creates that key's object.
	/// </summary>
	public class JSONLazyCreator : JSONNode
	{
		private JSONNode m_Node;
		private string m_Key;
		private JSONObject m_Created;

		public JSONLazyCreator(JSONNode aNode, string aKey)
		{
			m_Node = aNode;
			m_Key = aKey;
		}

		private JSONObject Create()
		{
			if (m_Created == null)
			{
				m_Created = new JSONObject();
				m_Node[m_Key] = m_Created;
			}
			return m_Created;
		}

		public override JSONNodeType Tag
		{
			get { return JSONNodeType.None; }
		}

		public override JSONNode this[string aKey]
		{
			get
			{
				if (m_Created != null)
					return m_Created[aKey];
				return new JSONLazyCreator(this, aKey);
			}
			set { Create()[aKey] = value; }
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			Create().Add(aKey, aItem);
		}

		public override string ToString()
		{
			return m_Created != null ? m_Created.ToString() : "null";
		}

		internal override string ToString(string aIndent, string aPrefix)
		{
			return m_Created != null ? m_Created.ToString(aIndent, aPrefix) : "null";
		}

		public override void Serialize(BinaryWriter aWriter)
		{
			if (m_Created != null)
				m_Created.Serialize(aWriter);
			else
				aWriter.Write((byte)JSONBinaryTag.Null);
		}
	}
}
