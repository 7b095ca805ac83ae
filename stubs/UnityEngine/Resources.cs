// Stand-in for UnityEngine's Resources, TextAsset and Texture. Resources.Load(name) reads name.txt from the
// Resources folder beside the program as a TextAsset, or name.prefab as a new prefab GameObject with the
// components whose type names the file lists, one a line; with neither file it gives null.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string inName)
		{
			string lPath = Path.Combine(AppContext.BaseDirectory, "Resources", inName);
			if (File.Exists(lPath + ".txt"))
			{
				TextAsset lText = new TextAsset(File.ReadAllText(lPath + ".txt"));
				lText.name = inName;
				return lText;
			}
			if (!File.Exists(lPath + ".prefab")) return null;
			GameObject lPrefab = new GameObject(inName, false);
			foreach (string lLine in File.ReadAllLines(lPath + ".prefab"))
			{
				string lTypeName = lLine.Trim();
				if (lTypeName.Length == 0) continue;
				Type lType = typeof(Object).Assembly.GetType(lTypeName) ?? typeof(Object).Assembly.GetType("UnityEngine." + lTypeName);
				lPrefab.AddComponent(lType);
			}
			return lPrefab;
		}
	}

	public class TextAsset : Object
	{
		string mText;

		public TextAsset(string inText)
		{
			mText = inText;
		}

		public string text { get { return mText; } }

		public override string ToString()
		{
			return mText;
		}
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}
}
