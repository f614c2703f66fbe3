/*
 * Checks the static helpers of GenericFunctions with fixed inputs: direction angles and their
 * four-way sectors, rectangle overlaps, hex colour parsing, decimal rounding, splitting a string
 * into a grid and merging linked lists. Each fact calls a helper directly and compares the result
 * with worked values, floats within a small tolerance.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GenericFunctionsTests : SceneTest
{
    // Angle from point 1 to 2 in degrees and its 4-way sector; borders go to the first match, out of range -1.
    [Fact]
    public void DirectionAngleAndItsSectorsAtTheBorders()
    {
        // From (1,1) to (3,3) the step is (+2,+2), so the angle is 45 degrees.
        Assert.Equal(45f, GenericFunctions.relativeDirectionAngle(1f, 1f, 3f, 3f), 0.001f);
        Assert.Equal(135f, GenericFunctions.relativeDirectionAngle(1f, 1f, -1f, 3f), 0.001f);
        Assert.Equal(-45f, GenericFunctions.relativeDirectionAngle(1f, 1f, 3f, -1f), 0.001f);
        Assert.Equal(-135f, GenericFunctions.relativeDirectionAngle(1f, 1f, -1f, -1f), 0.001f);
        // A step of (-2,0) gives +180, not -180.
        Assert.Equal(180f, GenericFunctions.relativeDirectionAngle(1f, 1f, -1f, 1f), 0.001f);

        Assert.Equal(GenericFunctions.DIR_RIGHT, GenericFunctions.GetDirection4DFromAngle(0f));
        // Both 45 and -45 count as right, so a border angle goes to the first sector that matches
        // it.
        Assert.Equal(GenericFunctions.DIR_RIGHT, GenericFunctions.GetDirection4DFromAngle(45f));
        Assert.Equal(GenericFunctions.DIR_RIGHT, GenericFunctions.GetDirection4DFromAngle(-45f));
        Assert.Equal(GenericFunctions.DIR_UP, GenericFunctions.GetDirection4DFromAngle(46f));
        Assert.Equal(GenericFunctions.DIR_UP, GenericFunctions.GetDirection4DFromAngle(135f));
        Assert.Equal(GenericFunctions.DIR_LEFT, GenericFunctions.GetDirection4DFromAngle(136f));
        Assert.Equal(GenericFunctions.DIR_LEFT, GenericFunctions.GetDirection4DFromAngle(180f));
        // -135 falls in left while -134 falls in down, so the left sector takes this border too.
        Assert.Equal(GenericFunctions.DIR_LEFT, GenericFunctions.GetDirection4DFromAngle(-135f));
        Assert.Equal(GenericFunctions.DIR_DOWN, GenericFunctions.GetDirection4DFromAngle(-134f));
        Assert.Equal(GenericFunctions.DIR_DOWN, GenericFunctions.GetDirection4DFromAngle(-46f));
        // Angles outside -180..180, such as 200 or -181, match no sector and give -1.
        Assert.Equal(-1, GenericFunctions.GetDirection4DFromAngle(200f));
        Assert.Equal(-1, GenericFunctions.GetDirection4DFromAngle(-181f));
    }

    // Overlaps are positive from rect 1 towards rect 2, negative the other way; greatestDiff names the larger.
    [Fact]
    public void RectOverlapDistanceGivesOverlapsAndTheGreaterAxis()
    {
        // Rect 1 ends at 2 on each axis and rect 2 starts at 1.5 and 0.5, so the overlaps are
        // 2-1.5=0.5 and 2-0.5=1.5, and y is the greater.
        DataContainer.RectOverlapResult r = GenericFunctions.RectOverlapDistance(0f, 0f, 2f, 2f, 1.5f, 0.5f, 2f, 2f);
        Assert.Equal(0.5f, r.overlapX, 0.001f);
        Assert.Equal(1.5f, r.overlapY, 0.001f);
        Assert.Equal("y", r.greatestDiff);

        // The same two rects passed in the other order give the same sizes with negative signs.
        r = GenericFunctions.RectOverlapDistance(0.5f, 1.5f, 2f, 2f, 0f, 0f, 2f, 2f);
        Assert.Equal(-1.5f, r.overlapX, 0.001f);
        Assert.Equal(-0.5f, r.overlapY, 0.001f);
        Assert.Equal("x", r.greatestDiff);

        r = GenericFunctions.RectOverlapDistance(0f, 0f, 2f, 2f, 1f, 1f, 2f, 2f);
        Assert.Equal(1f, r.overlapX, 0.001f);
        Assert.Equal(1f, r.overlapY, 0.001f);
        Assert.Equal("equal", r.greatestDiff);
    }

    // Six hex digits give an opaque colour; any other length gives the default colour, alpha 0.
    [Fact]
    public void HexToColorParsesSixDigitsAndDefaultsOtherwise()
    {
        // FF is 255 and gives 1, 80 is 128 and gives 128/255, and alpha comes out 1.
        Color c = GenericFunctions.HexToColor("FF8000");
        Assert.Equal(1f, c.r, 0.001f);
        Assert.Equal(128f / 255f, c.g, 0.001f);
        Assert.Equal(0f, c.b, 0.001f);
        Assert.Equal(1f, c.a, 0.001f);

        // "#FF8000" has seven characters, so like "FFF" it gives the all-zero colour.
        foreach (string hex in new string[] { "FFF", "#FF8000" })
        {
            c = GenericFunctions.HexToColor(hex);
            Assert.Equal(0f, c.r + c.g + c.b + c.a, 0.001f);
        }
    }

    // RoundToDecimal rounds to the place of nth.
    [Fact]
    public void RoundToDecimalRoundsToThePlaceOfNth()
    {
        // With nth 10, 9.446 becomes 9.4; with 100 it becomes 9.45.
        Assert.Equal(9.4f, GenericFunctions.RoundToDecimal(9.446f, 10), 0.0001f);
        Assert.Equal(9.45f, GenericFunctions.RoundToDecimal(9.446f, 100), 0.0001f);
        Assert.Equal(9.446f, GenericFunctions.RoundToDecimal(9.446f, 1000), 0.0001f);
    }

    // The string fills the grid row by row, extra pieces ignored; an empty string gives null.
    [Fact]
    public void StringTo2DArrayFillsRowsAndGivesNullForEmpty()
    {
        // Seven pieces fill a 2x3 grid of six, so "g" is dropped and row 1 starts at "d".
        string[,] grid = GenericFunctions.stringTo2DArray("a,b,c,d,e,f,g", 2, 3, ",");

        Assert.Equal(2, grid.GetLength(0));
        Assert.Equal(3, grid.GetLength(1));
        Assert.Equal("c", grid[0, 2]);
        Assert.Equal("d", grid[1, 0]);
        Assert.Equal("f", grid[1, 2]);
        Assert.Null(GenericFunctions.stringTo2DArray("", 2, 3, ","));
    }

    // List B is appended to list A in order and A is returned; a null list gives null.
    [Fact]
    public void ListMergeBToAAppendsBToAAndRejectsNull()
    {
        Object a = new Object();
        Object b = new Object();
        Object c = new Object();
        LinkedList<Object> listA = new LinkedList<Object>(new Object[] { a });
        LinkedList<Object> listB = new LinkedList<Object>(new Object[] { b, c });

        LinkedList<Object> merged = GenericFunctions.ListMergeBToA(listA, listB);

        // The result is listA itself, so listA now holds b and c as well.
        Assert.Same(listA, merged);
        Assert.Equal(new Object[] { a, b, c }, merged);
        Assert.Null(GenericFunctions.ListMergeBToA(null, listB));
        Assert.Null(GenericFunctions.ListMergeBToA(listA, null));
    }
}
