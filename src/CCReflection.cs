using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// Runs the CC* update hooks only while the game is not paused, and fills [CCMapProperty] fields
/// from a map object's string properties.
/// </summary>
public class CCReflection : CCPoolObject {

	public void Start() {
		CCStart();
	}

	public void Update() {
		if (Running()) {
			CCUpdate();
		}
	}

	public void FixedUpdate() {
		if (Running()) {
			CCFixedUpdate();
		}
	}

	private bool Running() {
		CCGameManager gameManager = CCGameManager.GetInstance();
		return gameManager == null || !gameManager.paused;
	}

	public virtual void CCStart() {
	}

	public virtual void CCUpdate() {
	}

	public virtual void CCFixedUpdate() {
	}

	public virtual void OnPause() {
	}

	public virtual void OnResume() {
	}

	/// <summary>
	/// Floats and ints are read in invariant culture, Vector2 as "x,y", enums by name (any case).
	/// </summary>
	public void Reflect(Dictionary<string, string> properties) {
		foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			CCMapPropertyAttribute attribute = (CCMapPropertyAttribute)Attribute.GetCustomAttribute(field, typeof(CCMapPropertyAttribute));
			if (attribute == null) {
				continue;
			}
			string value;
			if (properties != null && properties.TryGetValue(field.Name, out value)) {
				field.SetValue(this, ParseValue(field.FieldType, value));
			} else if (attribute.required && !IgnoreMapPropertyWarnings(field.Name)) {
				Debug.LogWarning("CCReflection: missing map property " + field.Name + " on " + gameObject.name);
			}
		}
	}

	private static object ParseValue(Type type, string value) {
		CultureInfo culture = CultureInfo.InvariantCulture;
		if (type == typeof(float)) {
			return float.Parse(value, culture);
		}
		if (type == typeof(int)) {
			return int.Parse(value, culture);
		}
		if (type == typeof(bool)) {
			return bool.Parse(value);
		}
		if (type == typeof(Vector2)) {
			string[] parts = value.Split(',');
			return new Vector2(float.Parse(parts[0], culture), float.Parse(parts[1], culture));
		}
		if (type.IsEnum) {
			return Enum.Parse(type, value, true);
		}
		return value;
	}

	public virtual bool IgnoreMapPropertyWarnings(string field) {
		return false;
	}
}
