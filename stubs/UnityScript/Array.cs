// Working replacement for the UnityScript runtime's UnityScript.Lang.Array (a growable list), which the HUD kit returns.
using System.Collections;

namespace UnityScript.Lang
{
	/// <summary>UnityScript's dynamic Array.</summary>
	public class Array : IEnumerable
	{
		/// <summary>
		/// Only length, push and enumeration; UnityScript's Array has many more members.
		/// </summary>
		readonly ArrayList items = new ArrayList();
		public int length => items.Count;
		public int push(object value) { items.Add(value); return items.Count; }
		public IEnumerator GetEnumerator() => items.GetEnumerator();
	}
}
