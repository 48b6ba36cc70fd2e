/*
 * JSON objects and leaf values for SimpleJSON. JSONClass keeps named children in a dictionary,
 * answers missing keys with a lazy creator, and writes compact, indented or binary forms. JSONData
 * keeps every scalar as text and, when serializing to binary, picks the first type whose text
 * reproduces it exactly. JSON.Parse forwards to JSONNode.Parse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SimpleJSON {

	public class JSONClass : JSONNode, IEnumerable {

		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey] {
			get {
				if (m_Dict.ContainsKey(aKey)) {
					return m_Dict[aKey];
				}
				// A missing key yields a JSONLazyCreator tied to this object and key rather than
				// null; nothing is added to m_Dict here.
				return new JSONLazyCreator(this, aKey);
			}
			set {
				if (m_Dict.ContainsKey(aKey)) {
					m_Dict[aKey] = value;
				} else {
					m_Dict.Add(aKey, value);
				}
			}
		}

		public override JSONNode this[int aIndex] {
			get {
				if (aIndex < 0 || aIndex >= m_Dict.Count) {
					return null;
				}
				// Position follows the dictionary's enumeration order, and ElementAt walks the
				// entries, so index access takes time linear in Count.
				return m_Dict.ElementAt(aIndex).Value;
			}
			set {
				if (aIndex < 0 || aIndex >= m_Dict.Count) {
					return;
				}
				string key = m_Dict.ElementAt(aIndex).Key;
				m_Dict[key] = value;
			}
		}

		public override int Count {
			get {
				return m_Dict.Count;
			}
		}

		public override void Add(string aKey, JSONNode aItem) {
			if (!string.IsNullOrEmpty(aKey)) {
				if (m_Dict.ContainsKey(aKey)) {
					m_Dict[aKey] = aItem;
				} else {
					m_Dict.Add(aKey, aItem);
				}
			} else {
				// A null or empty key stores the item under a new GUID string, so keyless adds do
				// not overwrite each other.
				m_Dict.Add(Guid.NewGuid().ToString(), aItem);
			}
		}

		public override JSONNode Remove(string aKey) {
			if (!m_Dict.ContainsKey(aKey)) {
				return null;
			}
			JSONNode removed = m_Dict[aKey];
			m_Dict.Remove(aKey);
			return removed;
		}

		public override JSONNode Remove(int aIndex) {
			if (aIndex < 0 || aIndex >= m_Dict.Count) {
				return null;
			}
			KeyValuePair<string, JSONNode> entry = m_Dict.ElementAt(aIndex);
			m_Dict.Remove(entry.Key);
			return entry.Value;
		}

		public override JSONNode Remove(JSONNode aNode) {
			try {
				// Matches by reference, not by equal content; First throws when nothing matches,
				// and the catch turns that into null.
				KeyValuePair<string, JSONNode> entry = m_Dict.Where(k => ReferenceEquals(k.Value, aNode)).First();
				m_Dict.Remove(entry.Key);
				return aNode;
			} catch {
				return null;
			}
		}

		public override IEnumerable<JSONNode> Childs {
			get {
				foreach (KeyValuePair<string, JSONNode> entry in m_Dict) {
					yield return entry.Value;
				}
			}
		}

		public IEnumerator GetEnumerator() {
			foreach (KeyValuePair<string, JSONNode> entry in m_Dict) {
				yield return entry;
			}
		}

		public override string ToString() {
			string result = "{";
			foreach (KeyValuePair<string, JSONNode> entry in m_Dict) {
				// The string is longer than 2 only after an entry has been written, so a separator
				// goes before every entry but the first.
				if (result.Length > 2) {
					result += ", ";
				}
				result += "\"" + JSONNode.Escape(entry.Key) + "\":" + entry.Value.ToString();
			}
			result += "}";
			return result;
		}

		public override string ToString(string aPrefix) {
			string result = "{ ";
			foreach (KeyValuePair<string, JSONNode> entry in m_Dict) {
				// Same test as the compact form, offset by one for the "{ " opening.
				if (result.Length > 3) {
					result += ", ";
				}
				result += "\n" + aPrefix + "   ";
				result += "\"" + JSONNode.Escape(entry.Key) + "\" : " + entry.Value.ToString(aPrefix + "   ");
			}
			result += "\n" + aPrefix + "}";
			return result;
		}

		public override void Serialize(BinaryWriter aWriter) {
			// A leading byte 2 comes first, then the entry count, then each key followed by its
			// child's own serialized form, which lets nested nodes recurse.
			aWriter.Write((byte)2);
			aWriter.Write(m_Dict.Count);
			foreach (string key in m_Dict.Keys) {
				aWriter.Write(key);
				m_Dict[key].Serialize(aWriter);
			}
		}
	}

	public class JSONData : JSONNode {

		private string m_Data;

		public JSONData(string aData) {
			m_Data = aData;
		}

		public JSONData(float aData) {
			// The numeric and bool constructors store their value as text through the As setters,
			// which Serialize later reads back through m_Data.
			AsFloat = aData;
		}

		public JSONData(double aData) {
			AsDouble = aData;
		}

		public JSONData(bool aData) {
			AsBool = aData;
		}

		public JSONData(int aData) {
			AsInt = aData;
		}

		public override string Value {
			get {
				return m_Data;
			}
			set {
				m_Data = value;
			}
		}

		public override string ToString() {
			// Every value, numbers and booleans included, is written quoted, because only its
			// string form is kept.
			return "\"" + JSONNode.Escape(m_Data) + "\"";
		}

		public override string ToString(string aPrefix) {
			return "\"" + JSONNode.Escape(m_Data) + "\"";
		}

		public override void Serialize(BinaryWriter aWriter) {
			// Each check converts the value through one typed setter on a probe and compares the
			// probe's text with m_Data. The first exact match wins, in the order int, float,
			// double, bool; e.g. the text hello matches none and is written with byte 3 as a
			// string.
			JSONData probe = new JSONData(string.Empty);

			probe.AsInt = AsInt;
			if (probe.m_Data == m_Data) {
				aWriter.Write((byte)4);
				aWriter.Write(AsInt);
				return;
			}

			probe.AsFloat = AsFloat;
			if (probe.m_Data == m_Data) {
				aWriter.Write((byte)7);
				aWriter.Write(AsFloat);
				return;
			}

			probe.AsDouble = AsDouble;
			if (probe.m_Data == m_Data) {
				aWriter.Write((byte)5);
				aWriter.Write(AsDouble);
				return;
			}

			probe.AsBool = AsBool;
			if (probe.m_Data == m_Data) {
				aWriter.Write((byte)6);
				aWriter.Write(AsBool);
				return;
			}

			aWriter.Write((byte)3);
			aWriter.Write(m_Data);
		}
	}

	public static class JSON {
		public static JSONNode Parse(string aJSON) {
			return JSONNode.Parse(aJSON);
		}
	}
}
