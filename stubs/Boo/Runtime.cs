// Working replacements for the UnityScript runtime that compiled UnityScript code calls:
// Boo.Lang.Runtime.RuntimeServices (dynamic '+') and UnityScript.Lang.Array (a growable list).
using System;
using System.Collections;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>UnityScript's '+': numbers add, anything with a string concatenates.</summary>
		public static object op_Addition(object a, object b)
		{
			if (a is string || b is string || a == null || b == null) return Convert.ToString(a) + Convert.ToString(b);
			if (a is IConvertible && b is IConvertible && !(a is Enum) && !(b is Enum))
			{
				if (a is int && b is int) return (int)a + (int)b;
				return Convert.ToDouble(a) + Convert.ToDouble(b) is double d && (a is float || b is float) ? (object)(float)d : d;
			}
			return Convert.ToString(a) + Convert.ToString(b);
		}
		public static string op_Addition(string a, object b) => a + Convert.ToString(b);
		public static string op_Addition(object a, string b) => Convert.ToString(a) + b;
		public static string op_Addition(string a, string b) => a + b;
	}
}

namespace UnityScript.Lang
{
	/// <summary>UnityScript's dynamic Array.</summary>
	public class Array : IEnumerable
	{
		readonly ArrayList items = new ArrayList();
		public Array() { }
		public Array(params object[] values) { items.AddRange(values); }
		public int length => items.Count;
		public object this[int i] { get => items[i]; set => items[i] = value; }
		public int push(object value) { items.Add(value); return items.Count; }
		public object pop() { object v = items[items.Count - 1]; items.RemoveAt(items.Count - 1); return v; }
		public void Clear() => items.Clear();
		public IEnumerator GetEnumerator() => items.GetEnumerator();
	}
}
