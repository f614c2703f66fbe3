/*
 * Builds the playfield from one XML map, with the loader supplying the grid size and a string per
 * cell for the terrain and for four block layers. Terrain is built and centred on the origin
 * first, because each block layer copies its x and y from the terrain tile at the same row and
 * column. Cells coded "x" still get an object, blanked rather than skipped, so every array stays
 * full. The non-walk layer is built like the others and then hidden.
 */
using UnityEngine;

public class GameMap : MonoBehaviour 
{
    int _cols;
    int _rows;
    GameObject[,] _terrainTiles;
    GameObject[,] _environmentBlocks;
    GameObject[,] _indestructables;
    GameObject[,] _destroyables;
    GameObject[,] _nonWalkTiles;
    float _terrainTileWidth;
    float _terrainTileHeight;

	XmlLoader _xmlLoader = new XmlLoader();
	
    public GameMap(){}

    public void TerrainCreate(int cols, int rows)
    {
    }

    void Start() 
	{
		// The load must come first, since rows, cols and every data array are read from the loader
		// afterwards.
		_xmlLoader.load("xml/maps/a0_a0_a0_a0");

		_rows = _xmlLoader.rows;
		_cols = _xmlLoader.cols;

        // Terrain must precede the layers because GridLayerCenter reads _terrainTiles at every
        // cell.
        TerrainGridCreate();

        _environmentBlocks = GridLayerCreate(_xmlLoader.getDataWorldObjects(), _rows, _cols, "worlObjects");
        _indestructables = GridLayerCreate(_xmlLoader.getDataIndestructable(), _rows, _cols, "indestructable");

        _destroyables = GridLayerCreate(_xmlLoader.getDataDestroyable(), _rows, _cols, "destroyable");
        _nonWalkTiles = GridLayerCreate(_xmlLoader.getDataNonWalkTiles(), _rows, _cols, "nonWalkTiles");

        // Hiding switches off renderers only; colliders keep the state GridLayerCreate left them
        // in.
        GridLayerHide(_nonWalkTiles);       
	}

    void TerrainGridCreate()
    {
        TerrainGridClear();
        // create the terrain game objects
        _terrainTiles = new GameObject[_rows, _cols];
        string[,] terrainData = _xmlLoader.getDataTerrain();

        GameObject gObjTerrain = null;
        // Without the prefab this returns with _terrainTiles allocated but holding only nulls, and
        // the grid is never centred.
        Object resourceGO = Resources.Load("prefabs/components/TerrainTile");
        if (resourceGO == null)
        {
            Debug.Log("could not load prefab TerrainTile");
            return;
        }

        float terrainTileWidth = 0.0f;
        float terrainTileHeight = 0.0f;

        float tempX = 0.0f;
        float tempY = 0.0f;
        float tempZ = Config.Z_TERRAIN;

        Vector3 pos = new Vector3();
        TerrainTile terrainTile = null;
        string terrainID = string.Empty;

        for (int row = 0; row < _rows; row++)
        {
            for (int col = 0; col < _cols; col++)
            {
                pos = new Vector3(tempX, tempY, tempZ);
                gObjTerrain = (GameObject)Instantiate(resourceGO, pos, Quaternion.identity);

                //add game obj to our array
                _terrainTiles[row, col] = gObjTerrain;

                // get the width and height of the sprite
                terrainTileWidth = gObjTerrain.GetComponent<SpriteRenderer>().bounds.size.x;
                terrainTileHeight = gObjTerrain.GetComponent<SpriteRenderer>().bounds.size.y;

                // update their positions
                pos.x = col * -terrainTileWidth;
                // Columns step in negative x and rows in negative y here; TerrainGridCenter
                // overwrites both afterwards.
                pos.y = row * -terrainTileHeight;
                gObjTerrain.gameObject.transform.position = pos;

                // setup the terrain object
                terrainTile = gObjTerrain.GetComponent<TerrainTile>();
                terrainTile.UseSpriteSheet("images/Terrain/TerrainGroundTiles");
                terrainTile.col = col;
                terrainTile.row = row;

                terrainID = terrainData[row, col];
                // "x" marks an empty cell: the tile object exists but draws nothing.
                if (terrainID == "x")
                {
                    terrainTile.ClearSprite();
                    terrainTile.SpriteRendererDisable();
                }
                else
                {
                    // Any other code must parse as an integer, which becomes the frame index on
                    // the terrain sheet.
                    terrainTile.SetTerrain(int.Parse(terrainID));
                }
            }
        } // end rows
        // The size kept is the one measured on the last tile created; with zero rows or columns it
        // stays 0.
        _terrainTileWidth = terrainTileWidth;
        _terrainTileHeight = terrainTileHeight;

        TerrainGridCenter();
    }

    void TerrainGridClear() 
    {
    }

    void TerrainGridCenter() 
    {
        if (_terrainTiles == null) { return; }

        GameObject temp = null;

        float mapWidth = _cols * _terrainTileWidth;
        float mapHeight = _rows * _terrainTileHeight;

        float x = 0.0f;
        float y = 0.0f;

        for (int row = 0; row < _rows; row++) 
        {
            for (int col = 0; col < _cols; col++) 
            {
                temp = _terrainTiles[row, col];
                // This centres the grid on the origin with row 0 at the top. With 4 columns of
                // width 1, mapWidth is 4 and columns land at x = -1.5, -0.5, 0.5 and 1.5. With 2
                // rows of height 1, rows land at y = 0.5 and -0.5.
                x = ((mapWidth / -2) + (col * _terrainTileWidth)) + (_terrainTileWidth / 2);
                y = ((mapHeight / 2) - (row * _terrainTileHeight)) - (_terrainTileHeight / 2);

                Vector3 pos = new Vector3();
                pos.x = x;
                pos.y = y;
                // Keeping z preserves the Config.Z_TERRAIN depth through the move.
                pos.z = temp.gameObject.transform.position.z;
                temp.gameObject.transform.position = pos;
            }
        }
    }

    /// <summary>
    /// Builds one block layer with one EnvironmentBlock object per cell, each tagged with
    /// stringPrimaryType before SetBlock. Returns null when the prefab or the component is missing;
    /// GridLayerCenter and GridLayerHide both accept null.
    /// </summary>
    GameObject[,] GridLayerCreate(string[,] data, int rows, int cols, string stringPrimaryType) 
    {
        GameObject[,] gameObjects = new GameObject[rows, cols];

        GameObject gObjEnvBlocks = null;
        Object resourceGO = Resources.Load("prefabs/components/EnvironmentBlock");
        if (resourceGO == null)
        {
            Debug.Log("could not load prefab EnvironmentBlock");
            return null;
        }

        float tempX = 0.0f;
        float tempY = 0.0f;
        float tempZ = Config.Z_ENVIRONMENT;

        Vector3 pos;
        EnvironmentBlock envBlock = null;
        string elementID = string.Empty;

        // The loops run over the _rows and _cols fields; the rows and cols arguments only size the
        // array.
        for (int row = 0; row < _rows; row++)
        {
            for (int col = 0; col < _cols; col++)
            {
                pos = new Vector3(tempX, tempY, tempZ);
                gObjEnvBlocks = (GameObject)Instantiate(resourceGO, pos, Quaternion.identity);

                //add game obj to our array
                gameObjects[row, col] = gObjEnvBlocks;                

                // update their positions
                gObjEnvBlocks.gameObject.transform.position = pos;

                // setup the environment block
                envBlock = gObjEnvBlocks.GetComponent<EnvironmentBlock>();

                if (envBlock == null)
                {
                    Debug.Log("envblock is null");
                    return null;
                }

                envBlock.col = col;
                envBlock.row = row;
                

                elementID = data[row, col];
                // Empty cells also lose their box collider, so they neither draw nor take part in
                // 2D collisions.
                if (elementID == "x")
                {
                    envBlock.ClearSprite();
                    envBlock.SpriteRendererDisable();
                    envBlock.Collider2DDisable();
                }
                else
                {
                    // typePrimary has to be assigned before SetBlock, which branches on it.
                    envBlock.typePrimary = stringPrimaryType;
                    envBlock.SetBlock(elementID);
                }
                // Depth sorting runs here on the uncentred position and again in GridLayerCenter
                // after the move.
                GenericFunctions.SortZOnY(gObjEnvBlocks);
            }
        } // end rows
       
        // Centring waits until every cell exists and takes positions from the finished terrain
        // grid.
        GridLayerCenter(gameObjects);

        return gameObjects;
    }

    /// <summary>
    /// Snaps each layer object onto the terrain tile in the same cell while keeping its own z, so
    /// it reads _terrainTiles at every index and needs a terrain grid of the same size.
    /// </summary>
    void GridLayerCenter(GameObject[,] gameObjects) 
    {
        if (gameObjects == null) { return; }

        GameObject gObjTerrainTile = null;
        GameObject gObjEnvironmentBlock = null;

        EnvironmentBlock envBlock = null;

        Vector3 gameObjectPos;

        for (int row = 0; row < _rows; row++) 
        {
            for (int col = 0; col < _cols; col++) 
            {
                gObjTerrainTile = _terrainTiles[row,col];
                gObjEnvironmentBlock = gameObjects[row,col];
                gameObjectPos = new Vector3();
                gameObjectPos.x = gObjTerrainTile.gameObject.transform.position.x;
                gameObjectPos.y = gObjTerrainTile.gameObject.transform.position.y;
                gameObjectPos.z = gObjEnvironmentBlock.gameObject.transform.position.z;
                gObjEnvironmentBlock.gameObject.transform.position = gameObjectPos;

                envBlock = gObjEnvironmentBlock.GetComponent<EnvironmentBlock>();
                if (envBlock == null)
                {
                    Debug.Log("envblock is null");
                }
                else
                {
                    // Shadows were spawned inside SetBlock at the pre-centring position; this
                    // moves each one onto its block.
                    envBlock.PositionChanged();
                }
                
                GenericFunctions.SortZOnY(gObjEnvironmentBlock);
            }
        }
    }

    void GridLayerClear(GameObject[,] gameObjects)
    {
    }

    void GridLayerHide(GameObject[,] gameObjects) 
    {
        if (gameObjects == null) 
        {
            Debug.Log("can't hide grid layer becaus layer is null");
            return; 
        }

        int rows = gameObjects.GetLength(0);
        int cols = gameObjects.GetLength(1);

        GameObject gObj;
        Renderer renderers;

        for (int row = 0; row < rows; row++) 
        {
            for (int col = 0; col < cols; col++) 
            {
                gObj = gameObjects[row, col];
                renderers = gObj.GetComponent<Renderer>();
                // GetComponent<Renderer> also finds a SpriteRenderer, since SpriteRenderer derives
                // from Renderer.
                renderers.enabled = false;
            }
        }
    }

    /// <summary>
    /// Mirror of GridLayerHide that switches every renderer back on, including those of "x" cells;
    /// their sprites were cleared, so those cells still draw nothing.
    /// </summary>
    void GridLayerUnhide(GameObject[,] gameObjects) {
        if (gameObjects == null) 
        {
            Debug.Log("can't unhide grid layer becaus layer is null");
            return; 
        }

        int rows = gameObjects.GetLength(0);
        int cols = gameObjects.GetLength(1);

        GameObject gObj;
        Renderer renderers;

        for (int row = 0; row < rows; row++) {
            for (int col = 0; col < cols; col++) {
                gObj = gameObjects[row, col];
                renderers = gObj.GetComponent<Renderer>();
                renderers.enabled = true;
            }
        }
    }
}
