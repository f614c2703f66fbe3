using UnityEngine;
using Xunit;

public class AssetManagerTests : SceneTest
{
    // A prepared sheet hands out its frames; misses give null.
    [Fact]
    public void GetSpriteGivesAFrameOfAPreparedSheetAndNullForEachMiss()
    {
        new GameObject("AssetManager", typeof(AssetManager));
        AssetManager.ResourcePrepareSpriteSheet("images/environment/4Block_0");

        Assert.Equal("4Block_0_5", AssetManager.GetSprite("environment", "4Block_0", 5).name);
        Assert.Equal(8, AssetManager.GetSpriteArray("environment", "4Block_0").Length);

        Assert.Null(AssetManager.GetSprite("environment", "4Block_0", 8));
        Assert.Null(AssetManager.GetSprite("environment", "4Block_0", -1));
        Assert.Null(AssetManager.GetSprite("environment", "noSuchSheet", 0));
        Assert.Null(AssetManager.GetSprite("noSuchFolder", "4Block_0", 0));
    }

    // A sheet that is not there is cached empty, so its frames are out of range, not missing.
    [Fact]
    public void AMissingSheetIsCachedEmpty()
    {
        new GameObject("AssetManager", typeof(AssetManager));
        AssetManager.ResourcePrepareSpriteSheet("images/Terrain/noSuchSheet");

        Assert.Empty(AssetManager.GetSpriteArray("Terrain", "noSuchSheet"));
        Assert.Null(AssetManager.GetSprite("Terrain", "noSuchSheet", 0));
    }
}
