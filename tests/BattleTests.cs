/*
 * Tests of when a battle begins and what it builds. Each test creates the singletons and the
 * models through the SceneTest helpers, runs frames, and then checks the BattleController's
 * inBattle flag, each model's own inBattle flag and the battle GUI objects found in the scene.
 * PlayerCreate and CreatureCreate set each model's readiness, side and radius in the callback
 * given to ModelCreate.
 */
using UnityEngine;
using Xunit;
using game;
using model;
using GUI.battleInterface;

public class BattleTests : SceneTest
{
    /// <summary>
    /// The user-controlled player. The enemy argument sets its _enemy flag, and the theory's third
    /// case shows that two models with the same flag never fight.
    /// </summary>
    private static CharacterModel PlayerCreate(Vector3 position, bool battleReady, bool enemy)
    {
        return ModelCreate<CharacterModel>("Player", position, "images/characterModels/char_03_m_v3", m =>
        {
            m._controlledByUser = true;
            m._battleReady = battleReady;
            m._enemy = enemy;
        });
    }

    /// <summary>
    /// A creature of type 1 with an agro radius of 1, the radius that the theory's distances are
    /// measured against.
    /// </summary>
    private static CreatureModel CreatureCreate(string name, Vector3 position, bool enemy, bool battleReady)
    {
        return ModelCreate<CreatureModel>(name, position, "images/creatures/creature_001", m =>
        {
            m._creatureType = 1;
            m._enemy = enemy;
            m._battleReady = battleReady;
            m._agroRadius = 1f;
        });
    }

    // Walking right into the enemy's agro radius begins the battle and stops the walk.
    [Fact]
    public void WalkingIntoTheEnemysRadiusBeginsTheBattle()
    {
        SingletonsCreate();
        new GameObject("TouchScreenControls", typeof(TouchScreenControls));
        // The two models start 1.92 apart on the same row, farther than the radius of 1, so the
        // first frame begins nothing.
        CharacterModel player = PlayerCreate(new Vector3(-0.96f, -0.16f, 0f), true, false);
        CreatureModel enemy = CreatureCreate("Enemy", new Vector3(0.96f, -0.16f, 0f), true, true);
        RunFrames(1);
        Assert.False(GameController.BattleController.inBattle);

        Input.SetKey(KeyCode.RightArrow, true);
        // This loop runs at most 120 frames and stops at the first frame with a battle, so the
        // positions checked next are those at the moment it began.
        for (int i = 0; i < 120 && !GameController.BattleController.inBattle; i++)
        {
            RunFrames(1);
        }
        Assert.True(GameController.BattleController.inBattle);
        // The gap lies between 0.98 and 1, just inside the radius, so the battle began within one
        // walking step of the distance reaching 1.
        Assert.InRange(enemy.transform.position.x - player.transform.position.x, 0.98f, 1f);
        Vector3 stopped = player.transform.position;
        // The key stays held for ten more frames and is then released. An unchanged x shows that
        // the battle stopped the walk.
        RunFrames(10);
        Input.SetKey(KeyCode.RightArrow, false);
        RunFrames(1);
        Assert.Equal(stopped.x, player.transform.position.x, 3);

        foreach (GameStageModel model in new GameStageModel[] { player, enemy })
        {
            Assert.True(model.inBattle);
            Assert.Equal(GameStageModel.ANIM_STATE_BTL_WPN_REVEAL, model.GetComponent<Animator>().GetInteger(GameStageModel.ANIMATOR_VAR_STATE));
        }
        Assert.NotNull(GameObject.Find("BattleTeam0"));
        Assert.NotNull(GameObject.Find("BattleTeam1"));
        Assert.NotNull(GameObject.Find("BtnAction0"));
        Assert.NotNull(GameObject.Find("BtnAction1"));
        Assert.NotNull(GameObject.Find("BtnAction2"));

        // Holding the key again later still moves nothing and keeps the weapon-reveal state.
        HoldKey(KeyCode.RightArrow, 30);
        Assert.Equal(stopped.x, player.transform.position.x, 3);
        Assert.Equal(GameStageModel.ANIM_STATE_BTL_WPN_REVEAL, player.GetComponent<Animator>().GetInteger(GameStageModel.ANIMATOR_VAR_STATE));
    }

    // The begin rule: a battle-ready enemy within its radius (inclusive) of a battle-ready model of another team.
    [Theory]
    [InlineData(false, true, false, 0.5f, false)]
    [InlineData(true, false, false, 0.5f, false)]
    [InlineData(true, true, true, 0.5f, false)]
    [InlineData(true, true, false, 1.5f, false)]
    [InlineData(true, true, false, 1f, true)]
    public void ABattleBeginsOnlyForReadyModelsOfOtherTeamsWithinTheRadius(bool playerReady, bool enemyReady, bool playerIsEnemy, float distance, bool begins)
    {
        SingletonsCreate();
        CharacterModel player = PlayerCreate(new Vector3(0f, 0f, 0f), playerReady, playerIsEnemy);
        CreatureModel enemy = CreatureCreate("Enemy", new Vector3(distance, 0f, 0f), true, enemyReady);
        RunFrames(2);

        // At a distance of exactly 1 the radius is met and the battle begins, so the test is
        // inclusive. At 1.5 it does not begin.
        Assert.Equal(begins, GameController.BattleController.inBattle);
        Assert.Equal(begins, player.inBattle);
        Assert.Equal(begins, enemy.inBattle);
        Assert.Equal(begins, GameObject.Find("BattleTeam1") != null);
    }

    // A running battle begins no second one: later reports build no panels, and neither late nor unready models join.
    [Fact]
    public void ABattleBeginsOnceAndKeepsItsTeams()
    {
        SingletonsCreate();
        CharacterModel player = PlayerCreate(new Vector3(0f, 0f, 0f), true, false);
        // Idle is neither an enemy nor ready. It stands 0.2 from the player, well inside the
        // radius, yet must stay out of the battle.
        CreatureModel idle = CreatureCreate("Idle", new Vector3(0.2f, 0f, 0f), false, false);
        CreatureModel enemy = CreatureCreate("Enemy", new Vector3(0.5f, 0f, 0f), true, true);
        RunFrames(1);
        Assert.True(GameController.BattleController.inBattle);
        Assert.False(idle.inBattle);

        // Late arrives inside the radius after the battle began. Position reports for both
        // fighters are then fed in by hand, as if they had moved.
        CreatureModel late = CreatureCreate("Late", new Vector3(0.4f, 0f, 0f), true, true);
        RunFrames(1);
        GameController.BattleController.PositionChange(player.gameObject);
        GameController.BattleController.PositionChange(enemy.gameObject);
        RunFrames(1);

        Assert.False(late.inBattle);
        // There are still two team panels, one action panel and one border, and there are unit
        // boxes only for the two first fighters, in that order.
        Assert.Equal(2, EngineHost.FindAll<BattleGUIPanelTeam>().Length);
        Assert.Single(EngineHost.FindAll<GUIPanelBattleActions>());
        Assert.Single(EngineHost.FindAll<SelectionBorderBox>());
        ItemBoxUnit[] boxes = EngineHost.FindAll<ItemBoxUnit>();
        Assert.Equal(new string[] { "ItemBoxUnit_Player", "ItemBoxUnit_Enemy" }, System.Array.ConvertAll(boxes, b => b.name));
    }
}
