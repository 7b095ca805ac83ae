// Stand-in for the UnityEngine attributes the scripts carry; the stand-in engine has no editor to read them.
using System;

namespace UnityEngine
{
	public class SerializeField : Attribute
	{
	}

	public class HideInInspector : Attribute
	{
	}

	public class ExecuteInEditMode : Attribute
	{
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string inMenuName)
		{
		}
	}
}
