/*
 * Loads region definitions from a text resource and a list of death strings from localization, and
 * serves region lookups by UID, by list index or by environment type. GetInstance returns a
 * manager already in the scene, or creates a persistent one and fills both lists. A manager placed
 * in the scene is returned without being filled.
 */
using UnityEngine;
using System.Collections.Generic;

public class RegionManager : MonoBehaviour {

    /* Have a singleton so this class can be accessed anywhere. */
    private static RegionManager instance = null;
    public static RegionManager GetInstance()
    {
        if ( instance == null )
        {
            instance = FindObjectOfType( typeof( RegionManager ) ) as RegionManager;
            if ( instance == null )
            {
                instance = new GameObject( "RegionManager" ).AddComponent<RegionManager>();
                instance.InitializeRegionData();
                instance.InitializeDeaths();
                DontDestroyOnLoad( instance.gameObject );
            }
        }
        return instance;
    }

    //Region data for an enemy.
    public List<RegionData> mRegionData = new List<RegionData>();

    //List of deaths a hero can randomly get.
    public List<string> mDeathlist = new List<string>();

    //Finds a region for a given UID.
    public RegionData GetRegionDataForUID(string inUID)
    {
        for (int i = 0; i < mRegionData.Count; i++)
        {
            if (mRegionData[i].mUID.Equals(inUID))
            {
                return mRegionData[i];
            }
        }
        return null;
    }

    //Gets the index for a given UID.
    public int GetIndexForUID(string inUID)
    {
        for (int i = 0; i < mRegionData.Count; i++)
        {
            if (mRegionData[i].mUID.Equals(inUID))
            {
                return i;
            }
        }
        // Returns -1 when no kept region has this UID.
        return -1;
    }

    //Gets the region data for a given environment type.
    public RegionData GetRegionDataForType(EnvironmentType inEnvironmentType)
    {
        for (int i = 0; i < mRegionData.Count; i++)
        {
            // Returns the first region with this type; later regions of the same type are never
            // returned.
            if (mRegionData[i].mEnvironmentType == inEnvironmentType)
            {
                return mRegionData[i];
            }
        }
        return null;
    }

    //Initializes region data from the region file.
    public void InitializeRegionData()
    {
        mRegionData.Clear();
        TextAsset regionFile = Resources.Load("BlockLegendRegions") as TextAsset;
        // The split is on '\n' only, so a trailing '\r' can stay in a line; the boss ID is trimmed
        // of it below.
        string[] contents = regionFile.ToString().Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        LocalizationManager lManager = LocalizationManager.GetInstance();
        for (int i = 0; i < contents.Length; i++)
        {
            string[] values = contents[i].Split('~');
            RegionData newRegion = new RegionData();
            // values[3] is not read.
            newRegion.mUID = values[0];
            newRegion.mName = lManager.GetStringForKey(newRegion.mUID + "_NAME");
            newRegion.mDescription = lManager.GetStringForKey(newRegion.mUID + "_DESC");
            newRegion.mEnvironmentType = EnvironmentUIController.GetEnvironmentTypeForName(values[1]);
            newRegion.mTextureName = values[2];
            newRegion.mBossID = values[4].TrimEnd('\r');

            // Rows with an empty texture name are dropped, so indices from GetIndexForUID count
            // only the kept regions.
            if (newRegion.mTextureName.Length > 0)
            {
                mRegionData.Add(newRegion);
            }
        }
    }

    //Initializes death strings from localization.
    public void InitializeDeaths()
    {
        mDeathlist.Clear();
        LocalizationManager lManager = LocalizationManager.GetInstance();
        mDeathlist = new List<string>();
        // Reads DEATH_0, DEATH_1 and so on until the first missing key. With DEATH_0, DEATH_1 and
        // DEATH_3 defined, only two strings load.
        for ( int i = 0; lManager.HasKey("DEATH_" + i.ToString()); i++)
        {
            mDeathlist.Add(lManager.GetStringForKey("DEATH_" + i.ToString()));
        }
    }
}
