// Stand-in for the script runtime the scripts were compiled against (UnityScript.Lang, Boo.Lang):
// the dynamic array, the builtins and the runtime services they call. Not the runtime: a plain
// replacement written from the scripts' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityScript.Lang
{
	/// <summary>A list of objects.</summary>
	public class Array : IEnumerable
	{
		readonly List<object> items;
		public Array() { items = new List<object>(); }
		public Array(params object[] items) { this.items = new List<object>(items); }
		public int length => items.Count;
		public int Count => items.Count;
		public object this[int index] { get => items[index]; set => items[index] = value; }
		public void Add(object value) => items.Add(value);
		public void RemoveAt(int index) => items.RemoveAt(index);
		public void Clear() => items.Clear();
		public IEnumerator GetEnumerator() => items.ToArray().GetEnumerator();
	}

	public static class Extensions
	{
		public static int get_length(System.Array array) => array.Length;
		public static int get_length(string s) => s.Length;
	}

	public static class UnityBuiltins
	{
		// Leading digits are read, as the script language does; nothing readable gives 0.
		public static int parseInt(string s)
		{
			var m = System.Text.RegularExpressions.Regex.Match(s ?? "", @"^\s*[-+]?\d+");
			return m.Success ? int.Parse(m.Value, CultureInfo.InvariantCulture) : 0;
		}
		public static float parseFloat(string s)
		{
			var m = System.Text.RegularExpressions.Regex.Match(s ?? "", @"^\s*[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?");
			return m.Success ? float.Parse(m.Value, NumberStyles.Float, CultureInfo.InvariantCulture) : float.NaN;
		}
	}

	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object collection) => ((IEnumerable)collection).GetEnumerator();
		public static void Update(IEnumerator enumerator, object value) { }
	}
}

namespace Boo.Lang
{
	public static class Builtins
	{
		public static void print(object o) => Console.WriteLine(o);
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static object Coerce(object value, Type toType) =>
			value == null || toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
	}
}
