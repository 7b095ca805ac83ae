/*
 * Serializable record for one region's environment type, identifiers, display text, texture and
 * boss ID.
 */
using UnityEngine;

[System.Serializable]
public class RegionData
{
    public EnvironmentType mEnvironmentType;

    public string mUID;
    public string mName;
    public string mTextureName;
    public string mDescription;

    public string mBossID;
}
