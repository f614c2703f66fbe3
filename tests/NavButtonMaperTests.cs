using System;
using System.IO;
using UnityEngine;
using Xunit;
using GUI.GUINavButtonMaper;

public class NavButtonMaperTests : SceneTest
{
    // Each direction picks the nearest item on that side by distance, not the nearest along the axis.
    [Fact]
    public void EachDirectionPicksTheNearestItemByDistance()
    {
        GUINavButtonMaper maper = new GUINavButtonMaper();
        maper.BlockCreate("b", 0, "", "", "", "", 0f, 0f);
        GameObject centre = ItemAdd(maper, "b", 0f, 0f);
        GameObject left = ItemAdd(maper, "b", -2f, 0f);
        GameObject right = ItemAdd(maper, "b", 2f, 0f);
        GameObject up = ItemAdd(maper, "b", 0f, 2f);
        GameObject down = ItemAdd(maper, "b", 0f, -2f);
        // Each lies nearer along one axis than the item that should win there.
        GameObject top = ItemAdd(maper, "b", -1f, 3f);
        ItemAdd(maper, "b", 1f, -3f);
        ItemAdd(maper, "b", 3f, 1f);
        ItemAdd(maper, "b", -3f, -1f);

        Assert.Same(centre, maper.SelectBlockFirstIndex("b"));
        Assert.Same(left, maper.Left);
        maper.ChangeActiveBlockToObject(centre);
        Assert.Same(right, maper.Right);
        maper.ChangeActiveBlockToObject(centre);
        Assert.Same(up, maper.Up);
        maper.ChangeActiveBlockToObject(centre);
        Assert.Same(down, maper.Down);

        // With an empty border nothing lies beyond the edge and the focus stays.
        maper.ChangeActiveBlockToObject(top);
        Assert.Null(maper.Up);
        Assert.Same(up, maper.Down);
    }

    // LOOP_OPPOSITE wraps to the farthest item on the other side; a one-item block keeps its focus.
    [Fact]
    public void LoopOppositeWrapsToTheFarthestItem()
    {
        string loop = GUINavButtonMaperBlock.LOOP_OPPOSITE;
        GUINavButtonMaper maper = new GUINavButtonMaper();
        maper.BlockCreate("diag", 0, loop, loop, loop, loop, 0f, 0f);
        GameObject first = ItemAdd(maper, "diag", 0f, 0f);
        ItemAdd(maper, "diag", 1f, 1f);
        GameObject last = ItemAdd(maper, "diag", 2f, 2f);
        maper.BlockCreate("one", 1, loop, loop, loop, loop, 5f, 0f);
        GameObject single = ItemAdd(maper, "one", 5f, 0f);

        maper.SelectBlockFirstIndex("diag");
        Assert.Same(last, maper.Left);
        Assert.Same(first, maper.Right);
        Assert.Same(last, maper.Down);
        Assert.Same(first, maper.Up);

        maper.SelectBlockFirstIndex("one");
        Assert.Same(single, maper.Left);
        Assert.Same(single, maper.Right);
        Assert.Same(single, maper.Up);
        Assert.Same(single, maper.Down);
    }

    // Past its edge the actions panel hands the focus to a named side block; an empty block's up to the closest block keeps it.
    [Fact]
    public void PastABorderTheFocusMovesToTheNamedBlockOrStays()
    {
        GUINavButtonMaper maper = new GUINavButtonMaper();
        maper.BlockCreate("PanelBattleActions", -1, "BattleTeam0", "", "", "", 0f, 0f);
        ItemAdd(maper, "PanelBattleActions", 0f, 0f);
        maper.BlockCreate("BattleTeam0", 0, "", "", "PanelBattleActions", "", -3f, 0f);
        ItemAdd(maper, "BattleTeam0", -3f, 1f);
        GameObject second = ItemAdd(maper, "BattleTeam0", -3f, 0f);

        maper.SelectBlockFirstIndex("PanelBattleActions");
        Assert.Null(maper.Left);
        Assert.Same(second, maper.Down);

        maper.BlockCreate("empty", 2, "", GUINavButtonMaperBlock.GOTO_CLOSEST_BLOCK, "", "", 3f, 0f);
        maper.SelectBlockFirstIndex("empty");
        Assert.Null(maper.Up);
    }

    // An unknown block id is logged and gives null, the active block stays; team ids find their block.
    [Fact]
    public void LookupsByBlockIdAndTeamId()
    {
        GUINavButtonMaper maper = new GUINavButtonMaper();
        maper.BlockCreate("BattleTeam0", 0, "", "", "", "", -3f, 0f);
        maper.BlockCreate("BattleTeam1", 1, "", "", "", "", 3f, 0f);
        GameObject first = ItemAdd(maper, "BattleTeam0", 0f, 0f);
        GameObject second = ItemAdd(maper, "BattleTeam0", 1f, 0f);
        maper.SelectBlockFirstIndex("BattleTeam0");

        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        GameObject found;
        try
        {
            found = maper.SelectBlockFirstIndex("noSuchBlock");
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Null(found);
        Assert.Contains("noSuchBlock", log.ToString());
        Assert.Same(second, maper.Right);
        Assert.Same(first, maper.Left);

        Assert.Equal("BattleTeam0", maper.GetBlockIDFromTeamID(0));
        Assert.Equal("BattleTeam1", maper.GetBlockIDFromTeamID(1));
        Assert.Equal(string.Empty, maper.GetBlockIDFromTeamID(7));
    }

    private static GameObject ItemAdd(GUINavButtonMaper maper, string blockID, float x, float y)
    {
        GameObject gObj = new GameObject(blockID + " " + x + "," + y);
        gObj.transform.position = new Vector3(x, y, 0f);
        maper.BlockItemAdd(blockID, gObj, 0, 0);
        return gObj;
    }
}
