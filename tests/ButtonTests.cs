/*
 * Drives buttons, the touch-screen controls and the escape key through Input and checks what a
 * frame-by-frame run produces: the sprite a button shows, the events raised, or whether quitting
 * was requested. Each test builds its objects, sets the mouse position, a mouse button or a key,
 * and steps the scene with RunFrames. ButtonCreate binds sprites[0] to sprites[3] of the battleGUI
 * sheet to up, over, down and disabled, so each Assert.Same on those indices is a state check.
 * Click spends one frame pressed and one released.
 */
using UnityEngine;
using Xunit;

public class ButtonTests : SceneTest
{
    // A button under the pointer shows over, down while held, up on release and on exit.
    [Fact]
    public void AButtonUnderThePointerShowsOverDownAndUp()
    {
        CameraCreate();
        Sprite[] sprites = Resources.LoadAll<Sprite>("images/gui/battleGUI");
        GUI_ButtonGeneric button = ButtonCreate("btn", new Vector3(0f, 0f, 0f), sprites, true);
        SpriteRenderer rend = button.GetComponent<SpriteRenderer>();
        Input.SetMousePosition(ScreenPoint(button.gameObject));

        // One frame with the pointer over the button turns it from up (sprites[0]) to over
        // (sprites[1]).
        RunFrames(1);
        Assert.Same(sprites[1], rend.sprite);

        Input.SetMouseButton(0, true);
        // The test waits two frames after pressing before it expects down.
        RunFrames(2);
        Assert.Same(sprites[2], rend.sprite);

        Input.SetMouseButton(0, false);
        RunFrames(1);
        // Releasing over the button shows up for one frame, and the next frame returns to over.
        Assert.Same(sprites[0], rend.sprite);

        RunFrames(1);
        Assert.Same(sprites[1], rend.sprite);
        // ScreenPoint puts the button at the world origin mid-screen, so the pixel point (10, 10)
        // near the screen corner lies outside it.
        Input.SetMousePosition(new Vector3(10f, 10f, 0f));
        RunFrames(1);
        Assert.Same(sprites[0], rend.sprite);
    }

    // Leaving a held button cancels the press: up at once, over (not down) when the pointer returns.
    [Fact]
    public void LeavingAHeldButtonCancelsThePress()
    {
        CameraCreate();
        Sprite[] sprites = Resources.LoadAll<Sprite>("images/gui/battleGUI");
        GUI_ButtonGeneric button = ButtonCreate("btn", new Vector3(0f, 0f, 0f), sprites, true);
        SpriteRenderer rend = button.GetComponent<SpriteRenderer>();
        Input.SetMousePosition(ScreenPoint(button.gameObject));
        // The button is already pressed when the first frame runs, so it goes from up straight to
        // down with no over frame between.
        Input.SetMouseButton(0, true);
        RunFrames(1);
        Assert.Same(sprites[2], rend.sprite);

        Input.SetMousePosition(new Vector3(10f, 10f, 0f));
        RunFrames(1);
        Assert.Same(sprites[0], rend.sprite);

        Input.SetMousePosition(ScreenPoint(button.gameObject));
        RunFrames(1);
        // The button is still held on return, yet the sprite is over and not down: the press ended
        // when the pointer left.
        Assert.Same(sprites[1], rend.sprite);
    }

    // A disabled button keeps its disabled sprite through hover, press, release and exit.
    [Fact]
    public void ADisabledButtonKeepsItsDisabledSprite()
    {
        CameraCreate();
        Sprite[] sprites = Resources.LoadAll<Sprite>("images/gui/battleGUI");
        // Built disabled, so sprites[3] is expected for the whole run.
        GUI_ButtonGeneric button = ButtonCreate("btn", new Vector3(0f, 0f, 0f), sprites, false);
        SpriteRenderer rend = button.GetComponent<SpriteRenderer>();
        Input.SetMousePosition(ScreenPoint(button.gameObject));

        RunFrames(1);
        Assert.Same(sprites[3], rend.sprite);
        Input.SetMouseButton(0, true);
        RunFrames(1);
        Assert.Same(sprites[3], rend.sprite);
        Input.SetMouseButton(0, false);
        RunFrames(1);
        Input.SetMousePosition(new Vector3(10f, 10f, 0f));
        RunFrames(1);
        Assert.Same(sprites[3], rend.sprite);
    }

    // SetSpriteIcon before and after Start keeps one icon child, just in front of the button,
    // showing the sprite of the last call.
    [Fact]
    public void SetSpriteIconCreatesOneIconChild()
    {
        CameraCreate();
        Sprite[] sprites = Resources.LoadAll<Sprite>("images/gui/battleGUI");
        GUI_ButtonGeneric button = ButtonCreate("btn", new Vector3(1f, 1f, 0f), sprites, true);

        // The first call runs before any frame, so before Start, and the second runs after it;
        // both must reuse one child.
        button.SetSpriteIcon(sprites[5]);
        RunFrames(1);
        button.SetSpriteIcon(sprites[6]);
        RunFrames(1);

        int children = 0;
        foreach (Transform child in button.transform)
        {
            children++;
            Assert.Same(sprites[6], child.GetComponent<SpriteRenderer>().sprite);
            // The camera sits at z -10, so a smaller z is nearer to it and the icon draws over the
            // button.
            Assert.True(child.position.z < button.transform.position.z);
        }
        Assert.Equal(1, children);
    }

    // A mouse down on PanelLoginBtnOk reaches the PANEL_LOGIN_OK listener, not after StopListening.
    [Fact]
    public void AClickOnPanelLoginBtnOkTriggersPanelLoginOk()
    {
        SingletonsCreate();
        // The login target has only its name and a BoxCollider2D, with no button component;
        // TouchScreenControls reacts to the object found under the pointer.
        new GameObject("TouchScreenControls", typeof(TouchScreenControls));
        GameObject gObjOk = new GameObject("PanelLoginBtnOk", typeof(BoxCollider2D));
        gObjOk.transform.position = new Vector3(2f, 1f, 0f);
        int calls = 0;
        UnityEngine.Events.UnityAction listener = () => calls++;
        EventManager.StartListening(EventManager.PANEL_LOGIN_OK, listener);

        Input.SetMousePosition(ScreenPoint(gObjOk));
        Input.SetMouseButton(0, true);
        RunFrames(1);
        // The event fires on the press frame; releasing and running another frame adds no second
        // call.
        Assert.Equal(1, calls);
        Input.SetMouseButton(0, false);
        RunFrames(1);
        Assert.Equal(1, calls);

        EventManager.StopListening(EventManager.PANEL_LOGIN_OK, listener);
        Click(ScreenPoint(gObjOk));
        Assert.Equal(1, calls);

        // Once the EventManager is destroyed, removing a listener does nothing.
        UnityEngine.Object.Destroy(GameObject.Find("EventManager"));
        // Removing a listener after the EventManager object is destroyed must not throw.
        EventManager.StopListening(EventManager.PANEL_LOGIN_OK, listener);
    }

    // Only the login names raise events; a disabled button on top does not hide the object, an enabled one does.
    [Fact]
    public void AClickRaisesOnlyForLoginNamesAndSkipsDisabledButtons()
    {
        SingletonsCreate();
        new GameObject("TouchScreenControls", typeof(TouchScreenControls));
        GameObject gObjOther = new GameObject("PanelLoginBtnOther", typeof(BoxCollider2D));
        gObjOther.transform.position = new Vector3(-2f, 1f, 0f);
        GameObject gObjOk = new GameObject("PanelLoginBtnOk", typeof(BoxCollider2D));
        gObjOk.transform.position = new Vector3(2f, 1f, 0f);
        Sprite[] sprites = Resources.LoadAll<Sprite>("images/gui/battleGUI");
        // The disabled cover shares gObjOk's x and y but sits at z -1, nearer the camera.
        GUI_ButtonGeneric button = ButtonCreate("cover", new Vector3(2f, 1f, -1f), sprites, false);
        int calls = 0;
        // The weights 100, 10 and 1 make the sum name the events: 1 means PANEL_LOGIN_OK fired
        // once and nothing else did.
        EventManager.StartListening(EventManager.PANEL_LOGIN_OPEN, () => calls += 100);
        EventManager.StartListening(EventManager.PANEL_LOGIN_CLOSE, () => calls += 10);
        EventManager.StartListening(EventManager.PANEL_LOGIN_OK, () => calls += 1);

        Click(ScreenPoint(gObjOther));
        Assert.Equal(0, calls);

        Click(ScreenPoint(gObjOk));
        Assert.Equal(1, calls);

        // Once enabled, the cover hides gObjOk, so the count stays at 1.
        button._enabled = true;
        Click(ScreenPoint(gObjOk));
        Assert.Equal(1, calls);
    }

    // Escape quits the game 0.5 s after it is pressed, not before.
    [Fact]
    public void EscapeQuitsAfterHalfASecond()
    {
        SingletonsCreate();
        new GameObject("TouchScreenControls", typeof(TouchScreenControls));

        // HoldKey spends two frames, one pressed and one released, so the first check comes 30
        // frames after the press and the second 32.
        HoldKey(KeyCode.Escape, 1);
        RunFrames(28);
        Assert.False(Application.quitRequested);

        RunFrames(2);
        Assert.True(Application.quitRequested);
    }

    /// <summary>
    /// The renderer shows sprites[0] before the component is added; the state sprites and _enabled
    /// are set straight after AddComponent, before any frame runs.
    /// </summary>
    private static GUI_ButtonGeneric ButtonCreate(string name, Vector3 position, Sprite[] sprites, bool enabled)
    {
        GameObject gObj = new GameObject(name, typeof(SpriteRenderer), typeof(BoxCollider2D));
        gObj.transform.position = position;
        gObj.GetComponent<SpriteRenderer>().sprite = sprites[0];
        GUI_ButtonGeneric button = gObj.AddComponent<GUI_ButtonGeneric>();
        button._spriteBtnUp = sprites[0];
        button._spriteBtnOver = sprites[1];
        button._spriteBtnDown = sprites[2];
        button._spriteBtnDisabled = sprites[3];
        button._enabled = enabled;
        return button;
    }

    /// <summary>
    /// The mouse button is released once this returns, so consecutive Clicks never merge into one
    /// long press.
    /// </summary>
    private static void Click(Vector3 screenPoint)
    {
        Input.SetMousePosition(screenPoint);
        Input.SetMouseButton(0, true);
        RunFrames(1);
        Input.SetMouseButton(0, false);
        RunFrames(1);
    }
}
