/*
 * Stores one town's name and its NPCs for saving: a list of NPC UIDs and three separate lists of
 * NPC parameters, each behind a public get/set property. The setters replace the whole list rather
 * than copying into it, and nothing here keeps the four lists the same length.
 */
using UnityEngine;
using System.Collections.Generic;

public class TownSaveData
{
    string mTownName = string.Empty;
    List<string> mNPCUIDs = new List<string>();
    List<string> mNPCParameters0 = new List<string>();
    List<string> mNPCParameters1 = new List<string>();
    List<string> mNPCParameters2 = new List<string>();

    public TownSaveData()
    {
    }

    public string townName
    {
        get { return mTownName; }
        set { mTownName = value; }
    }

    public List<string> npcUIDs
    {
        get { return mNPCUIDs; }
        set { mNPCUIDs = value; }
    }

    public List<string> npcParameters0
    {
        get { return mNPCParameters0; }
        set { mNPCParameters0 = value; }
    }


    public List<string> npcParameters1
    {
        get { return mNPCParameters1; }
        set { mNPCParameters1 = value; }
    }


    public List<string> npcParameters2
    {
        get { return mNPCParameters2; }
        set { mNPCParameters2 = value; }
    }
}
