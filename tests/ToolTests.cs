/*
 * Checks three utilities over frame-by-frame runs: FPSTool's anchored placement, ProgressBar's
 * piece layout and Tween's interpolation of position and size. Each test builds its objects, runs
 * frames and compares positions within 0.001 through AssertPosition. Tween is not a scene
 * component, so RunTweens calls its Update by hand after each scene frame. With the 0.5 s tweens
 * here, half of each move is expected after 15 such steps and the full move by 35.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using util;

public class ToolTests : SceneTest
{
    // The readout starts top right at z -5; each anchor name puts it inside that edge of the view, padding adds x and subtracts y.
    [Fact]
    public void FPSToolChangePositionPlacesEachAnchorWithPadding()
    {
        CameraCreate();
        FPSTool tool = FPSToolCreate();
        RunFrames(1);
        // The expected first position is top right at z -5, before any changePosition call.
        AssertPosition(new Vector3(5.4f, 3.1f, -5f), tool.transform.position);
        // The unknown name zz is expected to fall back to top right, matching the last entries of
        // sideX and sideY.
        string[] names = { "tl", "tm", "tr", "ml", "mm", "mr", "bl", "bm", "br", "zz" };
        float[] sideX = { -1f, 0f, 1f, -1f, 0f, 1f, -1f, 0f, 1f, 1f };
        float[] sideY = { 1f, 1f, 1f, 0f, 0f, 0f, -1f, -1f, -1f, 1f };

        for (int i = 0; i < names.Length; i++)
        {
            tool.changePosition(names[i], 0.2f, 0.3f);
            // For bl: x = -5.4 + 0.2 = -5.2 and y = -3.1 - 0.3 = -3.4.
            AssertPosition(new Vector3(sideX[i] * 5.4f + 0.2f, sideY[i] * 3.1f - 0.3f, -5f), tool.transform.position);
        }
    }

    // The bar's left, mid (scaled to _sizeMax) and right pieces touch edge to edge.
    [Fact]
    public void ProgressBarLaysItsPiecesEdgeToEdge()
    {
        GameObject gObjBar = new GameObject("ProgressBar");
        // The bar stays inactive until its pieces and _sizeMax are in place.
        gObjBar.SetActive(false);
        gObjBar.transform.position = new Vector3(-6f, 3.3f, -5f);
        Sprite[] sprites = Resources.LoadAll<Sprite>("images/gui/progressBar");
        string[] names = { "left", "mid", "right" };
        Transform[] pieces = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject gObjPiece = new GameObject(names[i], typeof(SpriteRenderer));
            gObjPiece.transform.parent = gObjBar.transform;
            gObjPiece.transform.localPosition = new Vector3();
            gObjPiece.GetComponent<SpriteRenderer>().sprite = sprites[i];
            pieces[i] = gObjPiece.transform;
        }
        gObjBar.AddComponent<ProgressBar>()._sizeMax = 4f;
        gObjBar.SetActive(true);

        RunFrames(1);

        Assert.Equal(4f, pieces[1].localScale.x, 0.001f);
        AssertPosition(new Vector3(-6f, 3.3f, -5f), pieces[0].position);
        // Mid scaled to 4 is 1.28 wide, so its centre lies left's half-width 0.16 plus mid's
        // half-width 0.64 from the bar's origin: -6 + 0.16 + 0.64 = -5.2.
        AssertPosition(new Vector3(-6f + 0.16f + 0.64f, 3.3f, -5f), pieces[1].position);
        // Right's centre is at -6 + 0.16 + 1.28 + 0.16 = -4.44, flush with mid's right edge.
        AssertPosition(new Vector3(-6f + 0.16f + 1.28f + 0.16f, 3.3f, -5f), pieces[2].position);
    }

    // A tween moves its axis linearly, keeps the others, and ends on its target, completed.
    [Fact]
    public void TweenReachesItsTargetAfterItsDuration()
    {
        GameObject[] gObjs = new GameObject[3];
        Tween[] tweens = new Tween[3];
        for (int i = 0; i < 3; i++)
        {
            gObjs[i] = new GameObject("tweened");
            gObjs[i].transform.position = new Vector3(0f, 1f, 2f);
            tweens[i] = new Tween();
        }
        tweens[0].TweenTo(gObjs[0], Tween.TWEEN_X, 0f, 2f, 0.5f);
        tweens[1].TweenTo(gObjs[1], Tween.TWEEN_Y, 1f, -1f, 0.5f);
        tweens[2].TweenTo(gObjs[2], Tween.TWEEN_Z, 2f, 4f, 0.5f);

        // After 15 steps, each tween is expected halfway to its target.
        RunTweens(tweens, 15);
        AssertPosition(new Vector3(1f, 1f, 2f), gObjs[0].transform.position);
        AssertPosition(new Vector3(0f, 0f, 2f), gObjs[1].transform.position);
        AssertPosition(new Vector3(0f, 1f, 3f), gObjs[2].transform.position);
        // A tween is not yet completed at the halfway point.
        Assert.False(tweens[0].completed);

        // After 35 steps in all, each tween has run past its duration and must end exactly on its
        // target.
        RunTweens(tweens, 20);
        AssertPosition(new Vector3(2f, 1f, 2f), gObjs[0].transform.position);
        AssertPosition(new Vector3(0f, -1f, 2f), gObjs[1].transform.position);
        AssertPosition(new Vector3(0f, 1f, 4f), gObjs[2].transform.position);
        Assert.True(tweens[0].completed && tweens[1].completed && tweens[2].completed);
    }

    // Width and height tween the sizeDelta of the child Image's RectTransform, each its own axis.
    [Fact]
    public void TweenWidthAndHeightResizeTheChildImage()
    {
        GameObject gObj = new GameObject("panel");
        GameObject gObjImage = new GameObject("image", typeof(RectTransform), typeof(Image));
        gObjImage.transform.parent = gObj.transform;
        RectTransform rect = (RectTransform)gObjImage.transform;
        rect.sizeDelta = new Vector2(10f, 20f);
        Tween[] tweens = { new Tween(), new Tween() };
        // The tween acts on the parent; the resized RectTransform belongs to its child Image.
        tweens[0].TweenTo(gObj, Tween.TWEEN_W, 10f, 30f, 0.5f);
        tweens[1].TweenTo(gObj, Tween.TWEEN_H, 20f, 0f, 0.5f);

        RunTweens(tweens, 15);
        Assert.Equal(20f, rect.sizeDelta.x, 0.001f);
        Assert.Equal(10f, rect.sizeDelta.y, 0.001f);

        RunTweens(tweens, 20);
        Assert.Equal(30f, rect.sizeDelta.x, 0.001f);
        Assert.Equal(0f, rect.sizeDelta.y, 0.001f);
        // Resizing the child leaves the parent's position at the origin.
        AssertPosition(new Vector3(), gObj.transform.position);
    }

    private static FPSTool FPSToolCreate()
    {
        GameObject gObj = new GameObject("FPSTool", typeof(RectTransform));
        ((RectTransform)gObj.transform).sizeDelta = new Vector2(2f, 1f);
        return gObj.AddComponent<FPSTool>();
    }

    /// <summary>
    /// Each step runs one scene frame and then updates every tween once.
    /// </summary>
    private static void RunTweens(Tween[] tweens, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            RunFrames(1);
            foreach (Tween tween in tweens)
            {
                tween.Update();
            }
        }
    }

    private static void AssertPosition(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 0.001f);
        Assert.Equal(expected.y, actual.y, 0.001f);
        Assert.Equal(expected.z, actual.z, 0.001f);
    }
}
