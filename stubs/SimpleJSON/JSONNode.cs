// Stand-in for the SimpleJSON library's base: JSONNode, JSONArray and JSONLazyCreator beside src/SimpleJSON/JSONClass.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace SimpleJSON {
	public class JSONNode {
		const string Chars = "\"\\\n\r\t\b\f", Codes = "\"\\nrtbf";
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public virtual JSONNode this[int aIndex] { get { return null; } set { } }
		public virtual JSONNode this[string aKey] { get { return null; } set { } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual void Add(string aKey, JSONNode aItem) { }
		public virtual JSONNode Remove(string aKey) { return null; }
		public virtual JSONNode Remove(int aIndex) { return null; }
		public virtual JSONNode Remove(JSONNode aNode) { return aNode; }
		public virtual IEnumerable<JSONNode> Childs { get { yield break; } }
		public virtual string ToString(string aPrefix) { return ToString(); }
		public virtual void Serialize(BinaryWriter aWriter) { }

		public void Add(JSONNode aItem) {
			Add("", aItem);
		}

		public override string ToString() {
			return "";
		}

		public int AsInt {
			get { int v; return int.TryParse(Value, NumberStyles.Integer, Inv, out v) ? v : 0; }
			set { Value = value.ToString(Inv); }
		}

		public float AsFloat {
			get { float v; return float.TryParse(Value, NumberStyles.Float, Inv, out v) ? v : 0f; }
			set { Value = value.ToString(Inv); }
		}

		public double AsDouble {
			get { double v; return double.TryParse(Value, NumberStyles.Float, Inv, out v) ? v : 0.0; }
			set { Value = value.ToString(Inv); }
		}

		public bool AsBool {
			get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); }
			set { Value = value ? "true" : "false"; }
		}

		public JSONArray AsArray { get { return this as JSONArray; } }
		public JSONClass AsObject { get { return this as JSONClass; } }

		public static implicit operator JSONNode(string s) {
			return new JSONData(s);
		}

		public static implicit operator string(JSONNode d) {
			return d == null ? null : d.Value;
		}

		// As in SimpleJSON, a lazy creator (a missing key) equals null.
		public static bool operator ==(JSONNode a, object b) {
			return (b == null && a is JSONLazyCreator) || ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b) {
			return !(a == b);
		}

		public override bool Equals(object obj) {
			return ReferenceEquals(this, obj);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public static string Escape(string aText) {
			StringBuilder sb = new StringBuilder();
			foreach (char c in aText) {
				int k = Chars.IndexOf(c);
				if (k < 0) {
					sb.Append(c);
				} else {
					sb.Append('\\').Append(Codes[k]);
				}
			}
			return sb.ToString();
		}

		// Objects, arrays, strings with escapes; numbers, true, false and null are kept as their text.
		public static JSONNode Parse(string aJSON) {
			int i = 0;
			return ParseValue(aJSON, ref i);
		}

		static char Peek(string s, ref int i) {
			while (char.IsWhiteSpace(s[i])) {
				i++;
			}
			return s[i];
		}

		static JSONNode ParseValue(string s, ref int i) {
			char c = Peek(s, ref i);
			if (c == '{' || c == '[') {
				JSONNode node = c == '{' ? new JSONClass() : (JSONNode)new JSONArray();
				char end = c == '{' ? '}' : ']';
				i++;
				while (Peek(s, ref i) != end) {
					string key = null;
					if (c == '{') {
						key = ParseString(s, ref i);
						Peek(s, ref i);
						i++;
					}
					node.Add(key, ParseValue(s, ref i));
					if (Peek(s, ref i) == ',') {
						i++;
					}
				}
				i++;
				return node;
			}
			if (c == '"') {
				return new JSONData(ParseString(s, ref i));
			}
			int start = i;
			while (i < s.Length && ",]} \t\r\n".IndexOf(s[i]) < 0) {
				i++;
			}
			return new JSONData(s.Substring(start, i - start));
		}

		static string ParseString(string s, ref int i) {
			StringBuilder sb = new StringBuilder();
			for (i++; s[i] != '"'; i++) {
				char c = s[i];
				if (c == '\\') {
					c = s[++i];
					if (c == 'u') {
						c = (char)int.Parse(s.Substring(i + 1, 4), NumberStyles.HexNumber);
						i += 4;
					} else if (Codes.IndexOf(c) >= 0) {
						c = Chars[Codes.IndexOf(c)];
					}
				}
				sb.Append(c);
			}
			i++;
			return sb.ToString();
		}
	}

	public class JSONArray : JSONNode, IEnumerable {
		readonly List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNode this[int aIndex] {
			get { return aIndex >= 0 && aIndex < m_List.Count ? m_List[aIndex] : null; }
			set { if (aIndex >= 0 && aIndex < m_List.Count) m_List[aIndex] = value; else m_List.Add(value); }
		}

		public override JSONNode this[string aKey] {
			set { m_List.Add(value); }
		}

		public override int Count { get { return m_List.Count; } }
		public override IEnumerable<JSONNode> Childs { get { return m_List; } }

		public IEnumerator GetEnumerator() {
			return m_List.GetEnumerator();
		}

		public override void Add(string aKey, JSONNode aItem) {
			m_List.Add(aItem);
		}

		public override JSONNode Remove(int aIndex) {
			if (aIndex < 0 || aIndex >= m_List.Count) {
				return null;
			}
			JSONNode n = m_List[aIndex];
			m_List.RemoveAt(aIndex);
			return n;
		}

		public override JSONNode Remove(JSONNode aNode) {
			m_List.Remove(aNode);
			return aNode;
		}

		public override string ToString() {
			return "[" + string.Join(", ", m_List.Select(n => n.ToString())) + "]";
		}

		public override string ToString(string aPrefix) {
			string p = aPrefix + "   ";
			return "[ " + string.Join(",", m_List.Select(n => "\n" + p + n.ToString(p))) + "\n" + aPrefix + "]";
		}

		public override void Serialize(BinaryWriter aWriter) {
			aWriter.Write((byte)1);
			aWriter.Write(m_List.Count);
			foreach (JSONNode n in m_List) {
				n.Serialize(aWriter);
			}
		}
	}

	// What reading a missing key gives: reads as empty, and assigning through it adds the key to its parent.
	public class JSONLazyCreator : JSONNode {
		readonly JSONNode m_Node;
		readonly string m_Key;

		public JSONLazyCreator(JSONNode aNode, string aKey) {
			m_Node = aNode;
			m_Key = aKey;
		}

		public override string Value {
			get { return ""; }
			set { m_Node.Add(m_Key, new JSONData(value)); }
		}

		/// <summary>
		/// Only the string indexer is overridden, so an int index through a missing key reads as
		/// null from JSONNode. SimpleJSON's lazy creator returns another lazy creator there and
		/// builds a JSONArray when it is assigned.
		/// </summary>
		public override JSONNode this[string aKey] {
			get { return new JSONLazyCreator(this, aKey); }
			set { Add(aKey, value); }
		}

		public override void Add(string aKey, JSONNode aItem) {
			JSONClass c = new JSONClass();
			c.Add(aKey, aItem);
			m_Node.Add(m_Key, c);
		}
	}
}
