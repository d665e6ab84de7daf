// Host side of the NGUI replacement (what NGUI's UICamera does for the player): clicks an NGUI object by name
// and lists the visible labels and buttons, for the example host's `click` and `show` and for tests.
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class NGUIHost
{
	/// <summary>
	/// Clicks the active object called `name` that takes NGUI clicks (a UIEventListener, a UIButton, a script with
	/// OnClick/OnPress, or a collider), as a touch does: OnPress(true), OnPress(false), then OnClick to its scripts
	/// (the listener's onClick among them). False when there is none, or its button or collider is disabled.
	/// </summary>
	public static bool Click(string name)
	{
		// "NAME#N": the N-th of several objects with that name, in scene order.
		int n = 1, hash = name.LastIndexOf('#');
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
		GameObject go = Player.AllObjects
			.Where(g => g.name == name && g.activeInHierarchy && Clickable(g))
			.OrderBy(g => Receives(g) ? 0 : 1)
			.Skip(n - 1).FirstOrDefault();
		if (go == null) return false;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	static bool Clickable(GameObject g)
	{
		UIButton button = g.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return false;
		Collider collider = g.GetComponent<Collider>();
		if (collider != null && !collider.enabled) return false;
		return collider != null || Receives(g);
	}

	static bool Receives(GameObject g) =>
		g.GetComponent<UIEventListener>() != null || g.GetComponent<UIButton>() != null ||
		g.GetComponents<MonoBehaviour>().Any(mb => Has(mb.GetType(), "OnClick") || Has(mb.GetType(), "OnPress"));

	static bool Has(System.Type t, string method)
	{
		for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			if (t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null) return true;
		return false;
	}

	/// <summary>
	/// One line per active, enabled UILabel (`label NAME "text"`, line breaks as \n) and per active UIButton
	/// (`button NAME`, with " (disabled)" when it is not enabled), in scene order.
	/// </summary>
	public static string Show()
	{
		var text = new StringBuilder();
		foreach (GameObject g in Player.AllObjects.Where(g => g.activeInHierarchy))
		{
			foreach (UILabel label in g.GetComponents<UILabel>().Where(l => l.enabled))
				text.Append("label ").Append(g.name).Append(" \"").Append(label.text.Replace("\n", "\\n")).Append("\"\n");
			UIButton button = g.GetComponent<UIButton>();
			if (button != null) text.Append("button ").Append(g.name).Append(button.isEnabled ? "" : " (disabled)").Append('\n');
		}
		return text.ToString();
	}
}
