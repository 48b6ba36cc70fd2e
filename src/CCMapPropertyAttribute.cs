using System;

/// <summary>
/// Marks a public field that CCReflection.Reflect fills from the map object's properties.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class CCMapPropertyAttribute : Attribute {
	public bool required;

	public CCMapPropertyAttribute(bool required) {
		this.required = required;
	}
}
