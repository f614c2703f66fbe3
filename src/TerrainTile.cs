/*
 * Terrain grid cell: SetTerrain shows the sheet frame whose index equals the terrain number.
 */
using UnityEngine;

public class TerrainTile : GameStageObject
{
    public TerrainTile() { }

    public void RandomTileGraphic()
    {
        SetSprite(7);
    }

    public void SetTerrain(int terrainID)
    {
        SetSprite(terrainID);
    }

    void Start ()
    {
	
	}
}
