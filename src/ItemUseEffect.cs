using System.Collections;
using UnityEngine;

/// <summary>
/// Does a usable item's work on the board or the hero, then finishes, which lets the board play again.
/// </summary>
public class ItemUseEffect : ItemEffect
{
	public Item mItem;
	public GameObject mTarget;

	public override void Play()
	{
		StartCoroutine(PlayWhenCleared());
	}

	/// <summary>
	/// Broken cells stay empty until the board has finished clearing, so the work waits for that.
	/// </summary>
	IEnumerator PlayWhenCleared()
	{
		Grid lGrid = Grid.GetInstance();
		while (lGrid.mbClearingTiles) yield return null;
		Player lPlayer = Player.GetInstance();
		switch (mItem.mEffectType)
		{
			case "Heal":
				lPlayer.AddHealth(int.Parse(mItem.mValue));
				break;
			case "Buff":
				StatusEffect lEffect = new StatusEffect();
				lEffect.mSTRmod = mItem.mSTRBonus;
				lEffect.mMAGmod = mItem.mINTBonus;
				lEffect.mAGImod = mItem.mAGIBonus;
				lEffect.mVITmod = mItem.mVITBonus;
				lEffect.mTurns = int.Parse(mItem.mValue);
				lEffect.mDebuffAfter = mItem.mbDebuffAfter;
				lPlayer.AddStatusEffect(lEffect);
				break;
			case "BreakRow":
				lGrid.BreakTiles(mTarget, lGrid.GetTilesForRow(mTarget.GetComponent<Tile>().row));
				break;
			case "BreakCol":
				lGrid.BreakTiles(mTarget, lGrid.GetTilesForCol(mTarget.GetComponent<Tile>().col));
				break;
			case "BreakType":
				lGrid.BreakTiles(null, lGrid.GetTilesForType(Tile.GetTileTypeFromString(mItem.mValue)));
				break;
			case "Shuffle":
				lGrid.ShuffleTiles();
				break;
			case "BreakMatches":
				lGrid.BreakMatches();
				break;
		}
		Finish();
	}
}
