/*
 * Modifiers for the four base stats, lasting mTurns turns.
 */
using UnityEngine;

public class StatusEffect
{
	public int mSTRmod;
	public int mMAGmod;
	public int mAGImod;
	public int mVITmod;
	
	public int mTurns;
	
	public bool mDebuffAfter = false;
}
