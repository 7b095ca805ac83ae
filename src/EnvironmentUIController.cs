using UnityEngine;
using System;

/// <summary>
/// The backdrop of the current region. An environment's name is both its name in the region data and
/// its icon's sprite name.
/// </summary>
public class EnvironmentUIController : MonoBehaviour
{
	public EnvironmentType mCurrentEnvironment;

	public static EnvironmentType GetEnvironmentTypeForName(string inName)
	{
		return (EnvironmentType)Enum.Parse(typeof(EnvironmentType), inName);
	}

	public static string GetEnvironmentNameForType(EnvironmentType inType)
	{
		return inType.ToString();
	}

	public void SetEnvironment(EnvironmentType inType)
	{
		mCurrentEnvironment = inType;
		GetComponent<UISprite>().spriteName = GetEnvironmentNameForType(inType);
	}
}
