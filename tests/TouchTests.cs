/*
 * Checks how simulated touches drive an on-screen pad and a zoom view. Each test sets or lifts
 * fingers, advances frames and checks the results: player position, Animator integers, arrow
 * sprite names, or zoom-view components. The pad tests build a player and an InputControllerPad
 * object. The zoom tests build a TouchScreenController and a collider on the GUIButton layer. The
 * helpers look objects up by name on every call, so the scene objects must keep those names.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TouchTests : SceneTest
{
    // A touch right of the pad's centre walks the player right and lights that arrow; lifting releases all.
    [Fact]
    public void ATouchRightOfThePadCentreWalksThePlayerRight()
    {
        CharacterModel player = PadSceneCreate();
        Vector2 centre = ScreenPoint(GameObject.Find("InputControllerPad"));

        Input.SetTouch(0, new Vector2(centre.x + 40f, centre.y));
        RunFrames(30);
        // The player may update before the pad in a frame: within one step.
        Assert.Equal(0.45f, player.transform.position.x, 0.016f);
        Assert.Equal(1, player.GetComponent<Animator>().GetInteger("animState"));
        AssertArrows(false, false, true, false);

        Input.LiftTouch(0);
        // The two frames let the release take effect before x is sampled; the next ten frames must
        // then leave x unchanged.
        RunFrames(2);
        float x = player.transform.position.x;
        RunFrames(10);
        Assert.Equal(x, player.transform.position.x);
        Assert.Equal(0, player.GetComponent<Animator>().GetInteger("animState"));
        AssertArrows(false, false, false, false);
    }

    // Touches in the dead zone or off the pad fire nothing; a drag switches the arrow (4-way); a lift off the pad releases, other fingers down or not.
    [Fact]
    public void ThePadFiresOnlyOutsideItsDeadZoneAndSwitchesOnADrag()
    {
        CharacterModel player = PadSceneCreate();
        Vector2 centre = ScreenPoint(GameObject.Find("InputControllerPad"));

        // A 10 offset lies inside the dead zone and a 70 offset lies off the pad, so neither may
        // light an arrow. Each finger is lifted before the next offset.
        foreach (float dx in new float[] { 10f, 70f })
        {
            Input.SetTouch(0, new Vector2(centre.x + dx, centre.y));
            RunFrames(10);
            AssertArrows(false, false, false, false);
            Input.LiftTouch(0);
            RunFrames(2);
        }
        Assert.Equal(0f, player.transform.position.x);

        Input.SetTouch(0, new Vector2(centre.x + 40f, centre.y));
        // One frame at +40 starts a rightward press, so the drag below switches the arrow rather
        // than starting a new press.
        RunFrames(1);
        Vector3 start = player.transform.position;
        // The offset is 20 across and 40 up, so the larger vertical part wins under the 4-way rule
        // and Up lights alone.
        Input.SetTouch(0, new Vector2(centre.x + 20f, centre.y + 40f));
        RunFrames(10);
        AssertArrows(false, true, false, false);
        Assert.Equal(start.x, player.transform.position.x, 0.016f);
        // Ten frames at 0.015 per frame give the expected rise of 0.15.
        Assert.Equal(start.y + 0.15f, player.transform.position.y, 0.016f);
        Assert.Equal(2, player.GetComponent<Animator>().GetInteger("facingDirection"));

        // Dragged off the pad, the finger still releases all when it lifts.
        Input.SetTouch(0, new Vector2(centre.x, centre.y + 100f));
        RunFrames(1);
        Input.LiftTouch(0);
        RunFrames(2);
        float y = player.transform.position.y;
        RunFrames(5);
        Assert.Equal(y, player.transform.position.y);
        AssertArrows(false, false, false, false);

        // With another finger still down elsewhere, the lift off the pad releases all the same.
        Input.SetTouch(0, new Vector2(centre.x + 40f, centre.y));
        // The second finger sits far from the pad, so it must neither hold the press open nor
        // start one.
        Input.SetTouch(1, new Vector2(1200f, 700f));
        RunFrames(2);
        Input.SetTouch(0, new Vector2(centre.x + 100f, centre.y));
        RunFrames(1);
        Input.LiftTouch(0);
        RunFrames(2);
        float x = player.transform.position.x;
        RunFrames(5);
        Assert.Equal(x, player.transform.position.x);
        AssertArrows(false, false, false, false);
    }

    // A finger on a GUIButton shows the zoom view sized to the button; lifting it hides the view.
    [Fact]
    public void AFingerOnAGUIButtonShowsTheZoomView()
    {
        GameObject button = ZoomSceneCreate();

        Input.SetTouch(0, ScreenPoint(button));
        RunFrames(1);
        AssertZoomShown(true);
        // The camera rect equals the button's 0.5 by 0.3 collider size.
        Assert.Equal(0.5f, ZoomCamera().rect.width, 0.001f);
        Assert.Equal(0.3f, ZoomCamera().rect.height, 0.001f);
        Vector3 scale = EngineHost.FindAll<MeshRenderer>()[0].transform.localScale;
        Assert.Equal(1f, scale.x, 0.001f);
        // A height of 0.6 against a width of 1 keeps the button's 0.3 / 0.5 aspect ratio.
        Assert.Equal(0.6f, scale.y, 0.001f);

        Input.LiftTouch(0);
        RunFrames(2);
        AssertZoomShown(false);
    }

    // Only the GUIButton layer counts; a finger moved off the button hides the view, back on re-shows the same one.
    [Fact]
    public void TheZoomViewFollowsTheFingerOnAndOffButtons()
    {
        GameObject button = ZoomSceneCreate();
        GameObject plain = new GameObject("Plain");
        plain.transform.position = new Vector3(-2f, -1f, 0f);
        plain.AddComponent<BoxCollider2D>();

        Input.SetTouch(0, ScreenPoint(plain));
        RunFrames(1);
        // A collider on another layer must not create the zoom camera, so only the main camera
        // exists.
        Assert.Single(EngineHost.FindAll<Camera>());

        Input.SetTouch(0, ScreenPoint(button));
        RunFrames(1);
        AssertZoomShown(true);
        Input.SetTouch(0, new Vector2(1200f, 700f));
        RunFrames(1);
        AssertZoomShown(false);
        Input.SetTouch(0, ScreenPoint(button));
        RunFrames(1);
        AssertZoomShown(true);
        // After hiding and showing again there are still just two cameras and one MeshRenderer, so
        // the first view was reused, not duplicated.
        Assert.Equal(2, EngineHost.FindAll<Camera>().Length);
        Assert.Single(EngineHost.FindAll<MeshRenderer>());
    }

    private static CharacterModel PadSceneCreate()
    {
        SingletonsCreate();
        CharacterModel player = ModelCreate<CharacterModel>("Player", new Vector3(), "images/characterModels/char_03_m_v3", model => model._controlledByUser = true);
        GameObject pad = new GameObject("InputControllerPad");
        // The pad stays inactive until its children and component exist, so the component's
        // startup callbacks run on activation with the sphere and arrows already in place.
        pad.SetActive(false);
        pad.transform.position = new Vector3(-5.5f, -2.7f, -5f);
        pad.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
        Sprite[] sprites = Resources.LoadAll<Sprite>("images/gui/controllerPadSphere");
        foreach (string part in new string[] { "Sphere", "ArrowLeft", "ArrowUp", "ArrowRight", "ArrowDown" })
        {
            GameObject child = new GameObject(part);
            child.transform.parent = pad.transform;
            // The sphere gets sprite index 0 and each arrow gets index 2, the sprite AssertArrows
            // reads as unlit.
            child.AddComponent<SpriteRenderer>().sprite = sprites[part == "Sphere" ? 0 : 2];
        }
        pad.AddComponent<InputControllerPad>();
        pad.SetActive(true);
        RunFrames(1);
        return player;
    }

    private static void AssertArrows(bool left, bool up, bool right, bool down)
    {
        Transform pad = GameObject.Find("InputControllerPad").transform;
        string[] names = { "ArrowLeft", "ArrowUp", "ArrowRight", "ArrowDown" };
        bool[] lit = { left, up, right, down };
        for (int i = 0; i < names.Length; i++)
        {
            // A lit arrow must carry the sprite named with suffix 3 and an unlit one the sprite
            // with suffix 2, compared by sprite name.
            Assert.Equal(lit[i] ? "controllerPadSphere_3" : "controllerPadSphere_2", pad.Find(names[i]).GetComponent<SpriteRenderer>().sprite.name);
        }
    }

    private static GameObject ZoomSceneCreate()
    {
        SingletonsCreate();
        new GameObject("TouchScreenController", typeof(input.TouchScreenController));
        GameObject button = new GameObject("Button");
        button.layer = LayerMask.NameToLayer("GUIButton");
        button.transform.position = new Vector3(2f, 1f, -5f);
        button.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.3f);
        RunFrames(1);
        return button;
    }

    private static Camera ZoomCamera()
    {
        // The zoom camera is found as the one camera not tagged MainCamera; this returns null
        // before the view exists.
        return Array.Find(EngineHost.FindAll<Camera>(), c => c.gameObject.tag != "MainCamera");
    }

    private static void AssertZoomShown(bool shown)
    {
        Assert.Equal(shown, ZoomCamera().enabled);
        // Taking index 0 assumes the zoom view supplies the only MeshRenderer and Image in the
        // scene.
        Assert.Equal(shown, EngineHost.FindAll<MeshRenderer>()[0].enabled);
        Assert.Equal(shown, EngineHost.FindAll<Image>()[0].enabled);
        Assert.Equal(shown, GameObject.Find("GUICone(Clone)").GetComponentInChildren<SpriteRenderer>().enabled);
    }
}
