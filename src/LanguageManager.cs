using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's captions by key, read on first use from the text resource lang/lang_eng, one
/// key=value pair a line.
/// </summary>
public class LanguageManager
{
	private Dictionary<string, string> m_values = new Dictionary<string, string>();

	private static LanguageManager m_Instance;

	public static LanguageManager getInstance()
	{
		if (m_Instance == null)
		{
			m_Instance = new LanguageManager();
			m_Instance.load();
		}
		return m_Instance;
	}

	private void load()
	{
		TextAsset t = (TextAsset) Resources.Load("lang/lang_eng", typeof(TextAsset));

		foreach (string line in t.text.Split('\n'))
		{
			int i = line.IndexOf('=');
			if (i > 0)
				m_values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
		}
	}

	public string getValue(string key)
	{
		return m_values[key];
	}
}
