/*
 * Resolves types by name across loaded assemblies, builds instances through any constructor, names
 * callers from the stack, and parses vectors, colours and enums through one number splitter.
 * Copying boxes the target and passes each public source field, then each readable property, to
 * assign.
 */
using System;

using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Reflection helpers: make objects by type name, read properties, copy fields and parse the text
/// forms used in the settings files ("(x, y, z)", enum names, colours).
/// </summary>
public static class MyRefretion
{
	const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public static Type findType(string name)
	{
		// Type.GetType alone only finds types in the calling assembly and mscorlib, so the loop
		// tries each loaded assembly and returns the first match; the name must include the
		// namespace.
		var t = Type.GetType(name);
		if (t != null) {
			return t;
		}
		foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) {
			t = asm.GetType(name);
			if (t != null) {
				return t;
			}
		}
		return null;
	}

	public static T createInstance<T>(string name, object[] args = null) where T : class
	{
		var t = findType(name);
		if (t == null) {
			Debug.LogError("MyRefretion.createInstance missing type: {0}", name);
			return null;
		}
		return createInstance(t, args) as T;
	}

	public static object createInstance(Type t, object[] args)
	{
		// AnyInstance allows non-public constructors; null args becomes an empty array, which
		// selects the parameterless constructor.
		return Activator.CreateInstance(t, AnyInstance, null, args ?? new object[0], null);
	}

	public static PropertyInfo GetProperty<T>(T obj, string name)
	{
		var t = obj == null ? typeof(T) : obj.GetType();
		return t.GetProperty(name, AnyInstance);
	}

	public static T MethodInvoke<T>(string methodname, T target, object[] args) where T : class
	{
		// Looked up on typeof(T), not target's runtime type; a missing method or a result that is
		// not a T gives null.
		var m = typeof(T).GetMethod(methodname, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
		if (m == null) {
			return null;
		}
		return m.Invoke(m.IsStatic ? null : target, args) as T;
	}

	static System.Diagnostics.StackFrame frame(int depth)
	{
		var frames = new System.Diagnostics.StackTrace().GetFrames();
		// The +1 skips frame itself and the callers add one more, so depth 0 names the caller of
		// className or methodName; an out-of-range depth yields an empty string.
		return frames != null && depth + 1 < frames.Length ? frames[depth + 1] : null;
	}

	public static string className(int depth)
	{
		var f = frame(depth + 1);
		return f == null || f.GetMethod() == null || f.GetMethod().DeclaringType == null ? string.Empty : f.GetMethod().DeclaringType.Name;
	}

	public static string methodName(int depth)
	{
		var f = frame(depth + 1);
		return f == null || f.GetMethod() == null ? string.Empty : f.GetMethod().Name;
	}

	/// <summary>
	/// No name (a step made in code, as the skip's close) gives the enum's first value.
	/// </summary>
	public static T parseEnum<T>(string name)
	{
		if (name == null) return default(T);
		return (T)Enum.Parse(typeof(T), name.Trim(), true);
	}

	static float[] numbers(string text)
	{
		// For example "(1, 2.5, 3)" becomes [1, 2.5, 3]; empty pieces are dropped, parsing is
		// culture-invariant, and a non-number throws FormatException.
		return text.Trim().Trim('(', ')').Split(',').Where(c => c.Trim().Length > 0)
			.Select(c => float.Parse(c.Trim(), CultureInfo.InvariantCulture)).ToArray();
	}

	static float at(float[] v, int i, float def = 0f)
	{
		// Missing positions take def, so "(1, 2)" gives the Vector3 (1, 2, 0).
		return i < v.Length ? v[i] : def;
	}

	public static Vector3 convertVector3(string text)
	{
		var v = numbers(text);
		return new Vector3(at(v, 0), at(v, 1), at(v, 2));
	}

	public static Vector4 convertVector4(string text)
	{
		var v = numbers(text);
		return new Vector4(at(v, 0), at(v, 1), at(v, 2), at(v, 3));
	}

	/// <summary>
	/// "(r, g, b[, a])" with values from 0 to 1, or "#RRGGBB[AA]".
	/// </summary>
	public static Color convertColor(string text)
	{
		text = text.Trim();
		if (text.StartsWith("#")) {
			var hex = text.Substring(1);
			// Each pair of hex digits is divided by 255 and a missing pair counts as 1, so
			// "#FF8000" gives (1, 0.502, 0, 1).
			Func<int, float> part = i => i + 2 <= hex.Length ? int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber) / 255f : 1f;
			return new Color(part(0), part(2), part(4), part(6));
		}
		var v = numbers(text);
		return new Color(at(v, 0), at(v, 1), at(v, 2), at(v, 3, 1f));
	}

	public static UITweener.Method convertUITweenerMethod(string text)
	{
		return parseEnum<UITweener.Method>(text);
	}

	public static iTween.EaseType convertiTweenEaseType(string text)
	{
		return parseEnum<iTween.EaseType>(text);
	}

	/// <summary>
	/// Copies each public field or writable property of from onto the member of the same name and type of to.
	/// </summary>
	public static void convertRefrection<TTo, TFrom>(ref TTo to, TFrom from)
	{
		// Boxing lets reflection write into struct targets; without copying the box back, a
		// value-type to would keep its old values.
		object boxed = to;
		copyMembers(boxed, from);
		to = (TTo)boxed;
	}

	public static void setFields<TTo, TFrom>(ref TTo to, TFrom from)
	{
		convertRefrection(ref to, from);
	}

	static void copyMembers(object to, object from)
	{
		if (to == null || from == null) {
			return;
		}
		var tt = to.GetType();
		foreach (var f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
			assign(tt, to, f.Name, f.FieldType, f.GetValue(from));
		}
		// Properties run after fields, so a property sharing a field's name wins; getters that
		// throw are skipped.
		foreach (var p in from.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)) {
			if (p.CanRead && p.GetIndexParameters().Length == 0) {
				object value;
				try { value = p.GetValue(from, null); } catch (Exception) { continue; }
				assign(tt, to, p.Name, p.PropertyType, value);
			}
		}
	}

	static void assign(Type tt, object to, string name, Type type, object value)
	{
		var f = tt.GetField(name, BindingFlags.Instance | BindingFlags.Public);
		// Fields are preferred over properties; the source's declared type must be assignable
		// without conversion, so an int field ignores a long, and setter exceptions are swallowed.
		if (f != null && !f.IsInitOnly && f.FieldType.IsAssignableFrom(type)) {
			f.SetValue(to, value);
			return;
		}
		var p = tt.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
		if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0 && p.PropertyType.IsAssignableFrom(type)) {
			try { p.SetValue(to, value, null); } catch (Exception) {}
		}
	}
}
