/*
 * Checks the map that GameMap builds on its first frame, alongside AssetManager and
 * GameController, and EnvironmentBlock.SetBlock on blocks instantiated from the prefab. Lookups go
 * through EngineHost.FindAll: Block picks the one block of a layer at a grid cell, and ShadowUnder
 * the one shadow at an object's x and y, which must sit at z -0.3. The expected numbers follow a 6
 * by 8 grid of 0.32-unit cells centred on the origin and a depth of -1 + y / 5 for world objects.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using game;

public class MapTests : SceneTest
{
    private static void MapSceneCreate()
    {
        CameraCreate();
        new GameObject("AssetManager", typeof(AssetManager));
        new GameObject("GameController", typeof(GameController));
        new GameObject("GameMap", typeof(GameMap));
    }

    private static EnvironmentBlock Block(string typePrimary, int row, int col)
    {
        // Single throws on zero or several matches, so a missing or duplicated block at a cell
        // fails the test.
        return EngineHost.FindAll<EnvironmentBlock>().Single(b => b.typePrimary == typePrimary && b.row == row && b.col == col);
    }

    private static SpriteRenderer ShadowUnder(GameObject gObj)
    {
        Vector3 pos = gObj.transform.position;
        // Matches on x and y within 0.001 only, since the shadow's z differs from its owner's.
        EnvironmentObjectShadow shadow = EngineHost.FindAll<EnvironmentObjectShadow>().Single(s => Math.Abs(s.transform.position.x - pos.x) < 0.001f && Math.Abs(s.transform.position.y - pos.y) < 0.001f);
        Assert.Equal(-0.3f, shadow.transform.position.z, 3);
        return shadow.GetComponent<SpriteRenderer>();
    }

    // The map's first frame builds the centred terrain grid and its block layers with shadows and depth.
    [Fact]
    public void TheMapBuildsCentredTerrainAndBlockLayersOnItsFirstFrame()
    {
        MapSceneCreate();
        RunFrames(1);

        TerrainTile[] tiles = EngineHost.FindAll<TerrainTile>();
        // 48 cells: 6 rows times 8 columns.
        Assert.Equal(48, tiles.Length);
        foreach (TerrainTile tile in tiles)
        {
            // Column 0 gives x -1.12 and column 7 gives 1.12; row 0 gives y 0.8 and row 5 gives
            // -0.8, so the grid is centred on the origin.
            Assert.Equal(-1.12f + 0.32f * tile.col, tile.transform.position.x, 3);
            Assert.Equal(0.8f - 0.32f * tile.row, tile.transform.position.y, 3);
        }
        TerrainTile tile0_3 = tiles.Single(t => t.row == 0 && t.col == 3);
        Assert.Equal("TerrainGroundTiles_3", tile0_3.GetComponent<SpriteRenderer>().sprite.name);
        SpriteRenderer empty = tiles.Single(t => t.row == 1 && t.col == 7).GetComponent<SpriteRenderer>();
        Assert.False(empty.enabled);
        Assert.Null(empty.sprite);

        EnvironmentBlock block4 = Block("worlObjects", 0, 1);
        Assert.Equal("4Block_0_1", block4.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(block4.GetComponent<SpriteRenderer>().enabled);
        // Cell (0, 1): x = -1.12 + 0.32 = -0.8 and y = 0.8, so z = -1 + 0.8 / 5 = -0.84.
        Assert.Equal(-0.8f, block4.transform.position.x, 3);
        Assert.Equal(0.8f, block4.transform.position.y, 3);
        Assert.Equal(-1f + 0.8f / 5f, block4.transform.position.z, 3);
        Assert.Equal("4Block_0_5", ShadowUnder(block4.gameObject).sprite.name);

        EnvironmentBlock block9 = Block("worlObjects", 0, 7);
        Assert.Equal("9Block_0_1", block9.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("9Block_0_10", ShadowUnder(block9.gameObject).sprite.name);

        EnvironmentBlock block1 = Block("worlObjects", 5, 3);
        Assert.Equal("1Block_3", block1.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("1Block_7", ShadowUnder(block1.gameObject).sprite.name);
        // Row 5 has y -0.8, so z = -1 - 0.16 = -1.16, nearer the camera than the row-0 block.
        Assert.Equal(-1f - 0.8f / 5f, block1.transform.position.z, 3);

        Assert.Equal("environmentDestroyable_2", Block("destroyable", 2, 3).GetComponent<SpriteRenderer>().sprite.name);

        // Four layers of 6 x 8; the last made is the non-walk layer, hidden but still blocking; empty cells block nothing.
        EnvironmentBlock[] blocks = EngineHost.FindAll<EnvironmentBlock>();
        Assert.Equal(4 * 48, blocks.Length);
        // Skipping three layers' worth of blocks leaves the last layer made, so this check relies
        // on FindAll returning blocks in creation order.
        Assert.All(blocks.Skip(3 * 48), b => Assert.False(b.GetComponent<SpriteRenderer>().enabled));
        Assert.Equal("nonWalkTile_0", Block("nonWalkTiles", 5, 0).GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Block("nonWalkTiles", 5, 0).GetComponent<BoxCollider2D>().enabled);
        Assert.False(blocks[2].GetComponent<BoxCollider2D>().enabled);
    }

    // SetBlock's error paths: an unknown world-object kind falls back to 1Block frame 0, an unknown layer sets nothing.
    [Fact]
    public void SetBlockFallsBackForAnUnknownKindAndSkipsAnUnknownLayer()
    {
        // No GameMap is created, so no grid is built and only the two blocks made here exist.
        new GameObject("AssetManager", typeof(AssetManager));
        UnityEngine.Object prefab = Resources.Load("prefabs/components/EnvironmentBlock");

        EnvironmentBlock unknownKind = ((GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(), Quaternion.identity)).GetComponent<EnvironmentBlock>();
        unknownKind.ClearSprite();
        unknownKind.typePrimary = "worlObjects";
        // 2Block is no known world-object kind, so SetBlock falls back to the sprite 1Block_0.
        unknownKind.SetBlock("2Block_0_A");
        Assert.Equal("1Block_0", unknownKind.GetComponent<SpriteRenderer>().sprite.name);

        EnvironmentBlock unknownLayer = ((GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(1f, 0f, 0f), Quaternion.identity)).GetComponent<EnvironmentBlock>();
        unknownLayer.ClearSprite();
        // Spelled worldObjects, unlike the map's layer name worlObjects, so this is an unknown
        // layer.
        unknownLayer.typePrimary = "worldObjects";
        unknownLayer.SetBlock("4Block_0_B");
        Assert.Null(unknownLayer.GetComponent<SpriteRenderer>().sprite);
        // Exactly one shadow exists after both calls, so the unknown layer added none.
        Assert.Single(EngineHost.FindAll<EnvironmentObjectShadow>());
    }

    // A missing block prefab is logged and leaves no layer, while the terrain is still built.
    [Fact]
    public void AMissingBlockPrefabLeavesTheTerrainWithoutLayers()
    {
        string prefab = Path.Combine(AppContext.BaseDirectory, "Resources/prefabs/components/EnvironmentBlock.json");
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        // Renaming the prefab file hides it from Resources for this scene only.
        File.Move(prefab, prefab + ".hidden");
        try
        {
            Console.SetOut(log);
            MapSceneCreate();
            RunFrames(1);
        }
        finally
        {
            // The finally restores the console and the prefab file even when setup throws, so
            // later tests still load EnvironmentBlock.
            Console.SetOut(console);
            File.Move(prefab + ".hidden", prefab);
        }

        Assert.Equal(48, EngineHost.FindAll<TerrainTile>().Length);
        Assert.Empty(EngineHost.FindAll<EnvironmentBlock>());
        Assert.Contains("could not load prefab EnvironmentBlock", log.ToString());
        Assert.Contains("can't hide grid layer", log.ToString());
        // The missing prefab must be reported through the log, not by an exception escaping the
        // frame.
        Assert.DoesNotContain("Exception", log.ToString());
    }
}
