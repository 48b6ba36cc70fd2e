using UnityEngine;
using System.Globalization;
using System.Xml.Linq;

public static class CCXMLHelper
{
	/// <summary>
	/// 0 when the attribute is absent. Decimals are cut off, so "12.5" reads as 12.
	/// </summary>
	public static int ReadIntAttribute(XElement node, string name) {
		XAttribute attribute = node.Attribute(name);
		return attribute == null ? 0 : (int)float.Parse(attribute.Value, CultureInfo.InvariantCulture);
	}

	public static string ReadStringAttribute(XElement node, string name, string def) {
		XAttribute attribute = node.Attribute(name);
		return attribute == null ? def : attribute.Value;
	}
}
