using UnityEngine;

/// <summary>
/// One board tile. row is its horizontal index and col its vertical one, as in Grid.mTiles[row,col].
/// NGUI sends OnClick when it is tapped.
/// </summary>
public class Tile : MonoBehaviour
{
	public int row;
	public int col;
	public bool mbSpecial = false;
	private TileType mTileType = TileType.None;

	public TileType tileType
	{
		get { return mTileType; }
	}

	/// <summary>
	/// Sets the cell and a random playable type; mbSpecial is left as it is.
	/// </summary>
	public void InitializeTile(int inRow, int inCol)
	{
		row = inRow;
		col = inCol;
		SetTileType((TileType)Random.Range(0, 6));
	}

	public void SetTileType(TileType inTileType)
	{
		mTileType = inTileType;
		GetComponent<UISprite>().spriteName = GetStringFromTileType(inTileType);
	}

	public static string GetStringFromTileType(TileType inTileType)
	{
		return inTileType.ToString();
	}

	/// <summary>
	/// Accepts the type names and the quest table's aliases Gold and Heart; anything else is None.
	/// </summary>
	public static TileType GetTileTypeFromString(string inString)
	{
		switch (inString)
		{
			case "Coin":
			case "Gold":
				return TileType.Coin;
			case "Chest":
				return TileType.Chest;
			case "Magic":
				return TileType.Magic;
			case "Health":
			case "Heart":
				return TileType.Health;
			case "Sword":
				return TileType.Sword;
			case "Shield":
				return TileType.Shield;
			default:
				return TileType.None;
		}
	}

	public void OnBroken()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Taps do nothing while the board is paused or clearing. While an item is being used the tap picks
	/// its target; otherwise it breaks this tile's group. A match outside battle counts down the turns to
	/// the next battle, and the count is drawn again when one starts.
	/// </summary>
	void OnClick()
	{
		Grid lGrid = Grid.GetInstance();
		if (lGrid.mbPaused || lGrid.mbClearingTiles)
		{
			return;
		}
		Player lPlayer = Player.GetInstance();
		if (lPlayer.mbUsingItem)
		{
			lPlayer.UseItem(gameObject);
		}
		else if (lGrid.CheckMatches(gameObject) && !lPlayer.inBattle)
		{
			lPlayer.mTurnsToBattle--;
			if (lPlayer.mTurnsToBattle <= 0)
			{
				InGameUIController.GetInstance().LoadEnemy(EnemyManager.GetInstance().GenerateEnemy());
				lPlayer.mTurnsToBattle = Random.Range(4, 8);
			}
		}
	}
}
