using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serves the texts of the language in PlayerPrefs "CurrentLocalization" (English when unset) from the
/// BlockLegendEnglish or BlockLegendJapanese resource, one KEY~text a line.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
	public LocalizationRegion mCurrentLanguage = LocalizationRegion.English;
	private Dictionary<string, string> mStrings = new Dictionary<string, string>();

	private static LocalizationManager instance = null;
	public static LocalizationManager GetInstance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(LocalizationManager)) as LocalizationManager;
			if (instance == null)
			{
				instance = new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
				instance.ReloadLocalizationSettings();
				DontDestroyOnLoad(instance.gameObject);
			}
		}
		return instance;
	}

	public void ReloadLocalizationSettings()
	{
		mCurrentLanguage = PlayerPrefs.GetString("CurrentLocalization").Equals("Japanese") ? LocalizationRegion.Japanese : LocalizationRegion.English;
		mStrings.Clear();
		TextAsset lFile = Resources.Load("BlockLegend" + mCurrentLanguage.ToString()) as TextAsset;
		foreach (string lLine in lFile.ToString().Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			int lSplit = lLine.IndexOf('~');
			mStrings[lLine.Substring(0, lSplit)] = lLine.Substring(lSplit + 1);
		}
	}

	/// <summary>
	/// A missing key gives the key itself.
	/// </summary>
	public string GetStringForKey(string inKey)
	{
		string lText;
		return mStrings.TryGetValue(inKey, out lText) ? lText : inKey;
	}

	public bool HasKey(string inKey)
	{
		return mStrings.ContainsKey(inKey);
	}
}
