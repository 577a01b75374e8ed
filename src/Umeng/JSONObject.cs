/*
 * Implements the object node of a small JSON tree, where string keys map to child nodes in a
 * dictionary that can be reached by key or by position. Reads of a missing key return a
 * JSONLazyCreator instead of null, and null values are stored as JSONNull. The node renders itself
 * as compact or indented text, or writes a binary form. JSON.Parse forwards to JSONNode.Parse.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;

namespace Umeng
{
	/// <summary>
	/// Object类
	/// </summary>
	public class JSONObject:JSONNode,IEnumerable
	{
		#region 字段 变量		
		/// <summary>
		/// 存数据用的
		/// </summary>
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
		#endregion //字段 变量

		#region 方法

		public JSONObject() { }

		public override JSONNodeType Tag
		{
			get { return JSONNodeType.Object; }
		}
		public override bool IsObject
		{
			get { return true; }
		}

		#region 索引器
		public override JSONNode this[string aKey]
		{
			get
			{
				if (m_Dict.ContainsKey(aKey))
					return m_Dict[aKey];
				else
					return new JSONLazyCreator(this, aKey);
			}
			set
			{
				if (value == null)
					value = new JSONNull();
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = value;
				else
					m_Dict.Add(aKey, value);
			}
		}
		public override JSONNode this[int aIndex]
		{
			get
			{
				// Position follows the dictionary's enumeration order, which .NET does not define
				// as insertion order. ElementAt walks the entries, so each indexed access can take
				// up to Count steps.
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return null;
				return m_Dict.ElementAt(aIndex).Value;
			}
			set
			{
				if (value == null)
					value = new JSONNull();
				// An out-of-range set is ignored without error, so indexing by position never adds
				// an entry.
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return;
				string key = m_Dict.ElementAt(aIndex).Key;
				m_Dict[key] = value;
			}
		}
		#endregion

		public override int Count
		{
			get { return m_Dict.Count; }
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			if (aItem == null)
				aItem = new JSONNull();
			if (!string.IsNullOrEmpty(aKey))
			{
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = aItem;
				else
					m_Dict.Add(aKey, aItem);
			}
			else
				m_Dict.Add(Guid.NewGuid().ToString(), aItem);
		}

		public override JSONNode Remove(string aKey)
		{
			if (!m_Dict.ContainsKey(aKey))
				return null;
			JSONNode tmp = m_Dict[aKey];
			m_Dict.Remove(aKey);
			return tmp;
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Dict.Count)
				return null;
			var item = m_Dict.ElementAt(aIndex);
			m_Dict.Remove(item.Key);
			return item.Value;
		}

		public override JSONNode Remove(JSONNode aNode)
		{
			try
			{
				// Entries are matched with ==. First throws when nothing matches, and the catch
				// turns that into a null return.
				var item = m_Dict.Where(k => k.Value == aNode).First();
				m_Dict.Remove(item.Key);
				return aNode;
			}
			catch
			{
				return null;
			}
		}

		public override IEnumerable<JSONNode> Children
		{
			get
			{
				foreach (KeyValuePair<string, JSONNode> N in m_Dict)
					yield return N.Value;
			}
		}

		public IEnumerator GetEnumerator()
		{
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
				yield return N;
		}

		public override string ToString()
		{
			string s = "{";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				// The text starts as one character, so a comma goes before every entry after the
				// first, giving output such as {"a":1, "b":2}.
				if (s.Length > 2)
					s += ", ";
				s += "\"" + Escape(N.Key) + "\":" + N.Value.ToString();
			}
			s += "}";
			return s;
		}

		internal override string ToString(string aIndent, string aPrefix)
		{
			string s = "{ ";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				if (s.Length > 3)
					s += ", ";
				s += "\n" + aPrefix + aIndent + "\"" + Escape(N.Key) + "\" : ";
				s += N.Value.ToString(aIndent, aPrefix + aIndent);
			}
			s += "\n" + aPrefix + "}";
			return s;
		}

		public override void Serialize(System.IO.BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Object);
			aWriter.Write(m_Dict.Count);
			// The layout is the object tag byte, then the entry count, then each key followed by
			// its value's own serialization.
			foreach (string K in m_Dict.Keys)
			{
				aWriter.Write(K);
				m_Dict[K].Serialize(aWriter);
			}
		}
		#endregion
	}

	#region 公开的接口，静态Parse方法
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}
	#endregion //公开的接口，静态Parse方法
}
