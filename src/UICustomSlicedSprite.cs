/*
 * Builds the mesh for a nine-sliced NGUI sprite whose edge and center cells can repeat the inner
 * texture region instead of stretching it. OnFill hands sprites without a border to the base fill.
 * Otherwise it computes four x and four y positions that split the unit quad into a 3x3 grid and
 * pairs them with four UV coordinates taken from the outer and inner atlas rects. It then walks
 * the grid cell by cell: corner cells, and edge cells while tileSides is off, become one stretched
 * quad, while tiled cells are cut into repeats whose last piece is trimmed. Every quad appends
 * four entries to each of verts, uvs and cols, so the three lists stay the same length.
 */
using UnityEngine;

/// <summary>
/// This is the same as the default UISlicedSprite, except it allows you to configure whether
/// The sides of the sprite should be scaled or tiled.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Sprite (Custom Sliced)")]
public class UICustomSlicedSprite : UISlicedSprite {
	/// <summary>
	/// Serialized so the choice survives reloads, but hidden from the default inspector; code reads
	/// and writes it through tileSides.
	/// </summary>
	[SerializeField][HideInInspector]
	bool mbTileSides = false;

	/// <summary>
	/// Calls MarkAsChanged only when the value actually differs, so assigning the same value does
	/// not trigger a rebuild.
	/// </summary>
	public bool tileSides { get { return mbTileSides; } set { if(mbTileSides != value){ mbTileSides = value; MarkAsChanged(); } } }
	
	/// <summary>
	/// Indices 0..3 of drawingDimensions and uvDimensions are grid lines, and cell (x, y) spans
	/// lines x to x+1 and y to y+1, so position and UV stay paired by index.
	/// </summary>
	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		// Equal rects mean the sprite has no border, so there is nothing to slice or tile.
		if (mOuterUV == mInnerUV) {
			base.OnFill (verts, uvs, cols);
			return;
		}
		
		Vector2[] drawingDimensions = new Vector2[4];
		Vector2[] uvDimensions = new Vector2[4];
		Texture tex = mainTexture;
		
		// Defaults for a missing texture: indices 0 and 1 sit at 0, and 2 and 3 sit at 1 on x and
		// -1 on y. Only the middle cell then has any area, with x running 0 to 1 and y running 0
		// down to -1.
		drawingDimensions[0] = Vector2.zero;
		drawingDimensions[1] = Vector2.zero;
		drawingDimensions[2] = new Vector2(1f, -1f);
		drawingDimensions[3] = new Vector2(1f, -1f);
		
		if (tex != null) {
			float pixelSize = atlas.pixelSize;
            // Each border is a UV distance between the outer and inner rects, later turned into a
            // fraction of the quad. The y values come out zero or negative when the inner rect
            // lies inside the outer one, matching y running down to -1.
            float borderLeft = (mInnerUV.xMin - mOuterUV.xMin) * pixelSize;
			float borderRight = (mOuterUV.xMax - mInnerUV.xMax) * pixelSize;
			float borderBottom = (mInnerUV.yMax - mOuterUV.yMax) * pixelSize;
			float borderTop = (mOuterUV.yMin - mInnerUV.yMin) * pixelSize;
			
			// Calculate the texture's scale
			Vector3 scale = cachedTransform.localScale;
			// Clamping keeps a negative transform scale from producing negative border sizes.
			scale.x = Mathf.Max(0f, scale.x);
			scale.y = Mathf.Max(0f, scale.y);
			Vector2 textureScale = new Vector2(scale.x / tex.width, scale.y / tex.height);
			
			// Calculate the texture's scaled border sizes
			Vector2 scaledBorderLT = new Vector2(borderLeft / textureScale.x, borderBottom / textureScale.y);
			// UV distance times texture size over scale gives the border as a fraction of the
			// quad. Example: 0.05 UV on a 256-wide texture at scale.x 128 with pixelSize 1 gives
			// 0.05 / (128/256) = 0.1.
			Vector2 scaledBorderRB = new Vector2(borderRight / textureScale.x, borderTop / textureScale.y);
			
			// Fill in the drawing dimensions
			Pivot pv = pivot;
			
			// Right pivots keep the right edge at 1 and push any overflow to the left. Example:
			// borders 0.7 and 0.5 sum to 1.2, giving lines -0.2, 0.5, 0.5, 1.0, so the middle
			// column has zero width.
			if (pv == Pivot.Right || pv == Pivot.TopRight || pv == Pivot.BottomRight) {
				drawingDimensions[0].x = Mathf.Min(0f, 1f - (scaledBorderRB.x + scaledBorderLT.x));
				drawingDimensions[1].x = drawingDimensions[0].x + scaledBorderLT.x;
				drawingDimensions[2].x = drawingDimensions[0].x + Mathf.Max(scaledBorderLT.x, 1f - scaledBorderRB.x);
				drawingDimensions[3].x = drawingDimensions[0].x + Mathf.Max(scaledBorderLT.x + scaledBorderRB.x, 1f);
			} else {
				drawingDimensions[1].x = scaledBorderLT.x;
				drawingDimensions[2].x = Mathf.Max(scaledBorderLT.x, 1f - scaledBorderRB.x);
				drawingDimensions[3].x = Mathf.Max(scaledBorderLT.x + scaledBorderRB.x, 1f);
			}
			
			// Mirror of the right-pivot case on y: bottom pivots keep the bottom edge at -1 and
			// shift the top upward when the borders overflow.
			if (pv == Pivot.Bottom || pv == Pivot.BottomLeft || pv == Pivot.BottomRight) {
				drawingDimensions[0].y = Mathf.Max(0f, -1f - (scaledBorderRB.y + scaledBorderLT.y));
				drawingDimensions[1].y = drawingDimensions[0].y + scaledBorderLT.y;
				drawingDimensions[2].y = drawingDimensions[0].y + Mathf.Min(scaledBorderLT.y, -1f - scaledBorderRB.y);
				drawingDimensions[3].y = drawingDimensions[0].y + Mathf.Min(scaledBorderLT.y + scaledBorderRB.y, -1f);
			} else {
				drawingDimensions[1].y = scaledBorderLT.y;
				drawingDimensions[2].y = Mathf.Min(scaledBorderLT.y, -1f - scaledBorderRB.y);
				drawingDimensions[3].y = Mathf.Min(scaledBorderLT.y + scaledBorderRB.y, -1f);
			}
			
			// Fill in the texture coordinates
			uvDimensions[0] = new Vector2(mOuterUV.xMin, mOuterUV.yMax);
			// Each UV index matches the drawing line of the same index: outer edge, inner edge,
			// inner edge, outer edge.
			uvDimensions[1] = new Vector2(mInnerUV.xMin, mInnerUV.yMax);
			uvDimensions[2] = new Vector2(mInnerUV.xMax, mInnerUV.yMin);
			uvDimensions[3] = new Vector2(mOuterUV.xMax, mOuterUV.yMin);
		}
		else
		{
			// With no texture every UV is zero, so the geometry is still built but samples a
			// single point.
			for (int i = 0; i < 4; ++i) {
				uvDimensions[i] = Vector2.zero;
			}
		}
		
		// Premultiplied atlases get the color with alpha already multiplied in. The same color
		// goes on every vertex.
		Color32 colorA = atlas.premultipliedAlpha ? NGUITools.ApplyPMA(color) : color;

		//Iterate through columns
		for (int x = 0; x < 3; ++x) {
			
			int x1 = x+1;
			
			//Iterate through rows
			for (int y = 0; y < 3; ++y) {
				// The center cell is left out entirely when fillCenter is off.
				if (!fillCenter && x == 1 && y == 1) continue;
				
				int y1 = y+1;

				// For the side slices of the nine-slice,
				// draw that slice over and over until we fill the whole length.
				if((x == 1 && y != 1) || (y == 1 && x != 1)){
					// Only edge cells, where exactly one of x and y is 1, reach here. With
					// tileSides off they fall through to the single stretched quad at the end.
					if(mbTileSides){
						int numTiles = 0;
						float sliceCount = 0;
						float side = 0f;
						float tileSize = 0;
						
						// Find out if this is the x or y axis
						if(x == 1){
							// tileSize is how many inner-sprite lengths fit along the cell.
							// Example: cell length 0.8, scale.x 200 and inner width 64 give 160 /
							// 64 = 2.5.
							side = Mathf.Abs(drawingDimensions[x].x - drawingDimensions[x1].x);
							float fullWidth = transform.localScale.x * side;
							// If this was the whole sprite, we'd want to tile it scale/innerSpriteWidth times
							tileSize = fullWidth / mSprite.inner.width;
						} else {
							side = Mathf.Abs(drawingDimensions[y].y - drawingDimensions[y1].y);
							float fullHeight = transform.localScale.y * side;
							// if this was the whole sprite, we'd want to tile it scale/innerSpriteHeight times
							tileSize = fullHeight / mSprite.inner.height;
						}

						// Tile the current side as many times as is necessary to cover the full length
						numTiles = Mathf.CeilToInt(tileSize); // Used for drawing the final edge
						// sliceCount is the local length of one whole tile. For 2.5 tiles over 0.8
						// it is 0.32, and CeilToInt gives 3 tiles.
						sliceCount = side / tileSize;
						for(int i = 0; i < numTiles; i++){

							// If we're on the last of the tile slices, check if a smaller section is needed
							if(Mathf.FloorToInt(tileSize) < i + 1){
								float percentRemainingSize = tileSize - i;
								if(x == 1){
									float percentRemainingUVSize = Mathf.Abs(uvDimensions[x].x - uvDimensions[x1].x) * percentRemainingSize;
									verts.Add (new Vector3(drawingDimensions[x].x + (i * sliceCount + percentRemainingSize * sliceCount), drawingDimensions[y].y, 0));
									verts.Add (new Vector3(drawingDimensions[x].x + (i * sliceCount + percentRemainingSize * sliceCount), drawingDimensions[y1].y, 0));
									verts.Add (new Vector3(drawingDimensions[x].x + (i * sliceCount) , drawingDimensions[y1].y, 0));
									verts.Add (new Vector3(drawingDimensions[x].x + (i * sliceCount) , drawingDimensions[y].y, 0));

									uvs.Add (new Vector2(uvDimensions[x].x + percentRemainingUVSize, uvDimensions[y].y));
									uvs.Add (new Vector2(uvDimensions[x].x + percentRemainingUVSize, uvDimensions[y1].y));
									uvs.Add (new Vector2(uvDimensions[x].x, uvDimensions[y1].y));
									uvs.Add (new Vector2(uvDimensions[x].x, uvDimensions[y].y));
								} else {
									float percentRemainingUVSize = Mathf.Abs(uvDimensions[y].y - uvDimensions[y1].y) * percentRemainingSize;
									// Vertical edge cells tile downward from line y, since y
									// decreases toward -1. Their UVs are trimmed from
									// uvDimensions[y].y by the same fraction.
									verts.Add (new Vector3(drawingDimensions[x1].x, drawingDimensions[y].y - (i * sliceCount), 0));
									verts.Add (new Vector3(drawingDimensions[x1].x, drawingDimensions[y].y - (i * sliceCount + percentRemainingSize * sliceCount) , 0));
									verts.Add (new Vector3(drawingDimensions[x].x, drawingDimensions[y].y - (i * sliceCount + percentRemainingSize * sliceCount), 0));
									verts.Add (new Vector3(drawingDimensions[x].x, drawingDimensions[y].y - (i * sliceCount) , 0));

									uvs.Add (new Vector2(uvDimensions[x1].x, uvDimensions[y].y));
									uvs.Add (new Vector2(uvDimensions[x1].x, uvDimensions[y].y - percentRemainingUVSize));
									uvs.Add (new Vector2(uvDimensions[x].x, uvDimensions[y].y - percentRemainingUVSize));
									uvs.Add (new Vector2(uvDimensions[x].x, uvDimensions[y].y));
								}
							} else {
								if(x == 1){
									verts.Add (new Vector3(drawingDimensions[x].x + ( (i + 1) * sliceCount), drawingDimensions[y].y, 0));
									verts.Add (new Vector3(drawingDimensions[x].x + ( (i + 1) * sliceCount), drawingDimensions[y1].y, 0));
									verts.Add (new Vector3(drawingDimensions[x].x + ( i  * sliceCount), drawingDimensions[y1].y, 0));
									verts.Add (new Vector3(drawingDimensions[x].x + ( i  * sliceCount), drawingDimensions[y].y, 0));
								} else {
									verts.Add (new Vector3(drawingDimensions[x1].x, drawingDimensions[y].y - (i  * sliceCount), 0));
									verts.Add (new Vector3(drawingDimensions[x1].x, drawingDimensions[y].y - ( (i+1) * sliceCount), 0));
									verts.Add (new Vector3(drawingDimensions[x].x, drawingDimensions[y].y - ( (i+1) * sliceCount), 0));
									verts.Add (new Vector3(drawingDimensions[x].x, drawingDimensions[y].y - (i  * sliceCount), 0));
								}

								// Full tiles repeat the cell's whole UV rect, so every tile
								// samples the same texture region.
								uvs.Add (new Vector2(uvDimensions[x1].x, uvDimensions[y].y));
								uvs.Add (new Vector2(uvDimensions[x1].x, uvDimensions[y1].y));
								uvs.Add (new Vector2(uvDimensions[x].x, uvDimensions[y1].y));
								uvs.Add (new Vector2(uvDimensions[x].x, uvDimensions[y].y));
							}

							cols.Add(colorA);
							cols.Add(colorA);
							cols.Add(colorA);
							cols.Add(colorA);
						}
						// Skips the stretched-quad code below, which would otherwise draw over the
						// tiles.
						continue;
					}
				}

				// The center is tiled on both axes whenever it is drawn, regardless of tileSides.
				if(x == 1 && y == 1 && fillCenter){
					float side = Mathf.Abs(drawingDimensions[x].x - drawingDimensions[x1].x);
					float fullWidth = transform.localScale.x * side;
					float tileSize = fullWidth / mSprite.inner.width;
					float sideY = Mathf.Abs(drawingDimensions[y].y - drawingDimensions[y1].y);
					float fullHeight = transform.localScale.y * sideY;
					float tileSizeY = fullHeight / mSprite.inner.height;
					int numTilesX = Mathf.CeilToInt(tileSize);
					int numTilesY = Mathf.CeilToInt(tileSizeY);
					float sliceCountX = side / tileSize;
					float sliceCountY = sideY / tileSizeY;
					for(int i = 0; i < numTilesX; i++){
						for(int j = 0; j < numTilesY; j++){
							// A tile is trimmed when it is the last, fractional one on either
							// axis.
							if(Mathf.FloorToInt(tileSize) < i + 1 || Mathf.FloorToInt(tileSizeY) < j + 1){
								float percentRemainingSizeX = tileSize - i;
								// Clamping to 1 keeps the axis that is still whole at full size.
								// Example: with tileSize 2.5 and tileSizeY 1.5, tile (0,1) is
								// trimmed on y, and its x fraction of 2.5 - 0 becomes 1.
								if(percentRemainingSizeX > 1)
									percentRemainingSizeX = 1;
								float percentRemainingSizeY = tileSizeY - j;
								if(percentRemainingSizeY > 1)
									percentRemainingSizeY = 1;
								float percentRemainingUVSizeX = Mathf.Abs(uvDimensions[x].x - uvDimensions[x1].x) * percentRemainingSizeX;
								float percentRemainingUVSizeY = Mathf.Abs(uvDimensions[y].y - uvDimensions[y1].y) * percentRemainingSizeY;
								verts.Add (new Vector3(drawingDimensions[x].x + ( i * sliceCountX + percentRemainingSizeX * sliceCountX), drawingDimensions[y].y - (j * sliceCountY), 0));
								verts.Add (new Vector3(drawingDimensions[x].x + ( i * sliceCountX + percentRemainingSizeX * sliceCountX), drawingDimensions[y].y - (j * sliceCountY + percentRemainingSizeY * sliceCountY), 0));
								verts.Add (new Vector3(drawingDimensions[x].x + ( i  * sliceCountX), drawingDimensions[y].y - (j * sliceCountY + percentRemainingSizeY * sliceCountY), 0));
								verts.Add (new Vector3(drawingDimensions[x].x + ( i  * sliceCountX), drawingDimensions[y].y - (j * sliceCountY), 0));

								uvs.Add (new Vector2(uvDimensions[x].x + percentRemainingUVSizeX, uvDimensions[y].y));
								uvs.Add (new Vector2(uvDimensions[x].x + percentRemainingUVSizeX, uvDimensions[y].y - percentRemainingUVSizeY));
								uvs.Add (new Vector2(uvDimensions[x].x, uvDimensions[y].y - percentRemainingUVSizeY));
								uvs.Add (new Vector2(uvDimensions[x].x, uvDimensions[y].y));
							} else {
								verts.Add (new Vector3(drawingDimensions[x].x + ( (i+1) * sliceCountX), drawingDimensions[y].y - (j * sliceCountY), 0));
								verts.Add (new Vector3(drawingDimensions[x].x + ( (i+1) * sliceCountX), drawingDimensions[y].y - ( (j+1) * sliceCountY), 0));
								verts.Add (new Vector3(drawingDimensions[x].x + ( i  * sliceCountX), drawingDimensions[y].y - ( (j+1) * sliceCountY), 0));
								verts.Add (new Vector3(drawingDimensions[x].x + ( i  * sliceCountX), drawingDimensions[y].y - (j * sliceCountY), 0));

								uvs.Add (new Vector2(uvDimensions[x1].x, uvDimensions[y].y));
								uvs.Add (new Vector2(uvDimensions[x1].x, uvDimensions[y1].y));
								uvs.Add (new Vector2(uvDimensions[x].x, uvDimensions[y1].y));
								uvs.Add (new Vector2(uvDimensions[x].x, uvDimensions[y].y));
							}

							cols.Add(colorA);
							cols.Add(colorA);
							cols.Add(colorA);
							cols.Add(colorA);
						}
					}
					continue;
				}

				// Corner cells, and edge cells with tileSides off, stretch a single quad over the
				// cell. The vertex order matches the tiled branches: (x+1, y), (x+1, y+1), (x,
				// y+1), (x, y).
				verts.Add (new Vector3(drawingDimensions[x1].x, drawingDimensions[y].y, 0));
				verts.Add (new Vector3(drawingDimensions[x1].x, drawingDimensions[y1].y, 0));
				verts.Add (new Vector3(drawingDimensions[x].x	, drawingDimensions[y1].y, 0));
				verts.Add (new Vector3(drawingDimensions[x].x	, drawingDimensions[y].y, 0));
				

				uvs.Add (new Vector2(uvDimensions[x1].x, uvDimensions[y].y));
				uvs.Add (new Vector2(uvDimensions[x1].x, uvDimensions[y1].y));
				uvs.Add (new Vector2(uvDimensions[x].x	, uvDimensions[y1].y));
				uvs.Add (new Vector2(uvDimensions[x].x	, uvDimensions[y].y));

				// One color per vertex keeps cols the same length as verts and uvs.
				cols.Add(colorA);
				cols.Add(colorA);
				cols.Add(colorA);
				cols.Add(colorA);
			}
		}
		
	}
}
