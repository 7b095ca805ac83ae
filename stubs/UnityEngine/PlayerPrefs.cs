// Stand-in for UnityEngine.PlayerPrefs: kept in one JSON file (Engine.prefsPath), read at first use and
// written by Save, so a saved game survives a restart of the program.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LitJson;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> sValues;
		internal static string sPath = "PlayerPrefs.json";

		/// <summary>
		/// Values are stored as text with a type mark: "s:" for strings and "f:" for floats.
		/// </summary>
		static Dictionary<string, string> Values
		{
			get
			{
				if (sValues == null)
				{
					sValues = File.Exists(sPath) ? JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(sPath)) : new Dictionary<string, string>();
				}
				return sValues;
			}
		}

		internal static void Use(string inPath)
		{
			sPath = inPath;
			sValues = null;
		}

		public static bool HasKey(string inKey)
		{
			return Values.ContainsKey(inKey);
		}

		public static void DeleteKey(string inKey)
		{
			Values.Remove(inKey);
		}

		public static string GetString(string inKey)
		{
			string lValue;
			return Values.TryGetValue(inKey, out lValue) && lValue.StartsWith("s:") ? lValue.Substring(2) : string.Empty;
		}

		public static void SetString(string inKey, string inValue)
		{
			Values[inKey] = "s:" + inValue;
		}

		public static float GetFloat(string inKey)
		{
			string lValue;
			return Values.TryGetValue(inKey, out lValue) && lValue.StartsWith("f:") ? float.Parse(lValue.Substring(2), CultureInfo.InvariantCulture) : 0f;
		}

		public static void SetFloat(string inKey, float inValue)
		{
			Values[inKey] = "f:" + inValue.ToString("R", CultureInfo.InvariantCulture);
		}

		public static void Save()
		{
			File.WriteAllText(sPath, JsonMapper.ToJson(Values));
		}
	}
}
