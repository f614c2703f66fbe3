using System.Collections.Generic;
using UnityEngine;
using Xunit;
using game;
using GUI.battleInterface;

public class BattleInterfaceTests : SceneTest
{
    private readonly List<GameObject> _pressed = new List<GameObject>();

    /// <summary>
    /// A battle that begins at the first frame: the player and an ally in team 0, an enemy within
    /// radius in team 1; every press of a battle button or team box is recorded.
    /// </summary>
    private void BattleSceneCreate()
    {
        SingletonsCreate();
        new GameObject("TouchScreenControls", typeof(TouchScreenControls));
        GameController.DelegatesAndEvents.OnBattleActionBtnPressed += gObj => _pressed.Add(gObj);
        GameController.DelegatesAndEvents.OnTeamItemBoxUnitPressed += gObj => _pressed.Add(gObj);
        ModelCreate<CharacterModel>("Player", new Vector3(0f, 0f, 0f), "images/characterModels/char_03_m_v3", m =>
        {
            m._controlledByUser = true;
            m._battleReady = true;
        });
        string[] names = { "Ally", "Enemy" };
        for (int i = 0; i < names.Length; i++)
        {
            ModelCreate<CreatureModel>(names[i], new Vector3(0.3f * (i + 1), 0f, 0f), "images/creatures/creature_001", m =>
            {
                m._creatureType = 1;
                m._battleReady = true;
                m._enemy = m.name == "Enemy";
                m._agroRadius = 1f;
            });
        }
        RunFrames(1);
        Assert.True(GameController.BattleController.inBattle);
    }

    /// <summary>
    /// Lets the 0.3 s tweens end, then checks that the last press was that object and that the
    /// selection border stands on it.
    /// </summary>
    private GameObject AssertSelected(string name)
    {
        RunFrames(25);
        GameObject gObj = GameObject.Find(name);
        Assert.Same(gObj, _pressed[_pressed.Count - 1]);
        SelectionBorderBox border = GameObject.Find("SelectionBorderBox(Clone)").GetComponent<SelectionBorderBox>();
        Assert.True(border.AllTransitionsComplete);
        Assert.Equal(gObj.transform.position.x, border.transform.position.x, 3);
        Assert.Equal(gObj.transform.position.y, border.transform.position.y, 3);
        return gObj;
    }

    private static void AssertArrowBeside(string arrow, GameObject box, float offset)
    {
        GameObject gObjArrow = GameObject.Find(arrow);
        Assert.Equal(box.transform.position.x + offset, gObjArrow.transform.position.x, 3);
        Assert.Equal(box.transform.position.y, gObjArrow.transform.position.y, 3);
    }

    // The first action is selected, a press steps once along the row (wrapping), up to my team's last box and down to the row's nearest end.
    [Fact]
    public void TheArrowKeysMoveTheSelectionAcrossTheBattleInterface()
    {
        BattleSceneCreate();
        AssertSelected("BtnAction0");

        HoldKey(KeyCode.LeftArrow, 1);
        AssertSelected("BtnAction2");
        HoldKey(KeyCode.RightArrow, 1);
        AssertSelected("BtnAction0");
        HoldKey(KeyCode.RightArrow, 3);
        AssertSelected("BtnAction1");

        HoldKey(KeyCode.UpArrow, 1);
        GameObject box = AssertSelected("ItemBoxUnit_Ally");
        Assert.Same(GameObject.Find("BattleTeam0").transform, box.transform.parent);
        AssertArrowBeside("GUIArrowGreen(Clone)", box, 0.26f);
        HoldKey(KeyCode.UpArrow, 1);
        AssertArrowBeside("GUIArrowGreen(Clone)", AssertSelected("ItemBoxUnit_Player"), 0.26f);
        HoldKey(KeyCode.DownArrow, 1);
        AssertSelected("ItemBoxUnit_Ally");

        HoldKey(KeyCode.DownArrow, 1);
        AssertSelected("BtnAction0");
    }

    // A click on an enemy box selects it, the green arrow giving way to a red one; a tap presses an action button; a second trigger in the same frame is dropped, and a tap with the device's mouse copy presses once.
    [Fact]
    public void AClickSelectsAnEnemyBoxAndATapPressesAnActionOnce()
    {
        BattleSceneCreate();
        HoldKey(KeyCode.UpArrow, 1);
        AssertSelected("ItemBoxUnit_Ally");
        GameObject box = GameObject.Find("BattleTeam1").GetComponentInChildren<ItemBoxUnit>().gameObject;

        Input.SetMousePosition(ScreenPoint(box));
        Input.SetMouseButton(0, true);
        RunFrames(1);
        Input.SetMouseButton(0, false);
        RunFrames(1);
        AssertSelected("ItemBoxUnit_Enemy");
        AssertArrowBeside("GUIArrowRed(Clone)", box, -0.26f);
        Assert.Null(GameObject.Find("GUIArrowGreen(Clone)"));

        GameObject button = GameObject.Find("BtnAction2");
        Input.SetTouch(0, ScreenPoint(button));
        RunFrames(1);
        Input.LiftTouch(0);
        RunFrames(1);
        AssertSelected("BtnAction2");

        int presses = _pressed.Count;
        GUI_ButtonGeneric generic = GameObject.Find("BtnAction1").GetComponent<GUI_ButtonGeneric>();
        generic.ForceTrigger();
        generic.ForceTrigger();
        Assert.Equal(presses + 1, _pressed.Count);
        RunFrames(1);
        generic.ForceTrigger();
        Assert.Equal(presses + 2, _pressed.Count);

        // A tap that the device also reports as a mouse click presses a team box once.
        presses = _pressed.Count;
        Input.SetTouch(0, ScreenPoint(box));
        Input.SetMousePosition(ScreenPoint(box));
        Input.SetMouseButton(0, true);
        RunFrames(1);
        Input.LiftTouch(0);
        Input.SetMouseButton(0, false);
        RunFrames(1);
        Assert.Equal(presses + 1, _pressed.Count);
    }
}
