/*
 * Checks CharacterModel and CreatureModel movement, animator parameters, shadows and sprite frames
 * over frame-by-frame runs. SceneCreate builds the singletons and a user-controlled player with a
 * head/FaceExpression child, and CreatureCreate adds a creature that may follow a model by name.
 * Both build through ModelCreate and run one frame so that the models have started. Positions are
 * checked within 0.001, and the expected values follow from 0.9 units per 60 frames, that is 0.015
 * per frame, and a depth of -1 + y / 5.
 */
using System;
using UnityEngine;
using Xunit;

public class ModelTests : SceneTest
{
    // A held arrow key walks the player 0.9 a second, animates it, and its shadow and depth follow.
    [Fact]
    public void HoldingRightArrowWalksThePlayerAndItsShadow()
    {
        CharacterModel player = SceneCreate(new Vector3(0f, 0.5f, 0f));
        Animator animator = player.GetComponent<Animator>();
        Animator face = player.transform.Find("head/FaceExpression").GetComponent<Animator>();

        Input.SetKey(KeyCode.RightArrow, true);
        // 60 frames at 0.015 per frame move the player 0.9.
        RunFrames(60);
        Assert.Equal(1, animator.GetInteger("animState"));
        Assert.Equal(1, animator.GetInteger("facingDirection"));
        Assert.Equal(1, face.GetInteger("facingDirection"));
        Input.SetKey(KeyCode.RightArrow, false);
        RunFrames(1);

        Vector3 pos = player.transform.position;
        Assert.Equal(0.9f, pos.x, 0.001f);
        // With y 0.5 the expected z is -1 + 0.1 = -0.9.
        Assert.Equal(-1f + pos.y / 5f, pos.z, 0.001f);
        Assert.Equal(0, animator.GetInteger("animState"));
        AssertAt(ShadowOf(player).transform.position, pos.x, pos.y, -0.3f);
        // Ten idle frames after the release must leave x unchanged.
        RunFrames(10);
        Assert.Equal(0.9f, player.transform.position.x, 0.001f);
    }

    // A block on the "Environment" layer stops the walk at its edge.
    [Fact]
    public void AnEnvironmentBlockStopsTheWalkAtItsEdge()
    {
        CharacterModel player = SceneCreate(new Vector3(0f, 0.5f, 0f));
        // The block's centre is at x 1; the walk is expected to stop 0.3 short of it, at 0.7.
        UnityEngine.Object.Instantiate(Resources.Load("prefabs/components/EnvironmentBlock"), new Vector3(1f, 0.5f, 0f), Quaternion.identity);

        HoldKey(KeyCode.RightArrow, 60);

        // Touching when the centres are 0.14 + 0.16 apart.
        Assert.InRange(player.transform.position.x, 0.7f - 0.001f, 0.7f + 0.016f);
        Assert.Equal(0.5f, player.transform.position.y, 0.001f);
    }

    // Two keys move on both axes and face up; the key still held sets the facing; opposed keys cancel.
    [Fact]
    public void KeyCombinationsSetMoveAndFacing()
    {
        CharacterModel player = SceneCreate(new Vector3());
        Animator animator = player.GetComponent<Animator>();

        Input.SetKey(KeyCode.RightArrow, true);
        Input.SetKey(KeyCode.UpArrow, true);
        RunFrames(20);
        Assert.Equal(2, animator.GetInteger("facingDirection"));
        // Both axes move 0.015 per frame, so 20 frames give 0.3 on each with no diagonal scaling;
        // z = -1 + 0.3 / 5 = -0.94.
        AssertAt(player.transform.position, 0.3f, 0.3f, -1f + 0.3f / 5f);

        Input.SetKey(KeyCode.UpArrow, false);
        // This frame still holds RightArrow and moves x by one step to 0.315.
        RunFrames(1);
        Assert.Equal(1, animator.GetInteger("facingDirection"));
        Assert.Equal(1, animator.GetInteger("animState"));

        Input.SetKey(KeyCode.LeftArrow, true);
        RunFrames(20);
        // With Left and Right both held for 20 frames, x stays at 0.315.
        Assert.Equal(0.3f + 0.015f, player.transform.position.x, 0.001f);

        Input.SetKey(KeyCode.LeftArrow, false);
        Input.SetKey(KeyCode.RightArrow, false);
        RunFrames(1);
        Assert.Equal(0, animator.GetInteger("animState"));
        Assert.Equal(1, animator.GetInteger("facingDirection"));
    }

    // A follower waits for the leader's third stored position, then walks to the oldest one.
    [Fact]
    public void AFollowerWalksToTheLeadersOldestStoredPosition()
    {
        CharacterModel player = SceneCreate(new Vector3());
        // The follower's target is the model named Player.
        CreatureModel follower = CreatureCreate(new Vector3(-0.5f, 0f, 0f), "Player");

        Input.SetKey(KeyCode.RightArrow, true);
        RunFrames(40);
        // After 40 frames the follower has not moved and its animState is still idle.
        Assert.Equal(-0.5f, follower.transform.position.x);
        Assert.Equal(0, follower.GetComponent<Animator>().GetInteger("animState"));

        RunFrames(20);
        Input.SetKey(KeyCode.RightArrow, false);
        RunFrames(1);
        Assert.True(follower.transform.position.x > -0.5f);
        Assert.Equal(1, follower.GetComponent<Animator>().GetInteger("animState"));

        // Stored every 0.25 s at x 0.195, 0.42, 0.645, 0.87: it stops at the oldest of the last three.
        RunFrames(120);
        // The oldest of the last three stored positions, 0.195, 0.42 and 0.645, is 0.42.
        AssertAt(follower.transform.position, 0.42f, 0f, -1f);
        Assert.Equal(0, follower.GetComponent<Animator>().GetInteger("animState"));
    }

    // Shadows take their sheet's shadow frame; renderers get the same-named frame of the model's own sheet.
    [Fact]
    public void ModelsUseTheFramesOfTheirOwnSheet()
    {
        CharacterModel player = SceneCreate(new Vector3());
        CreatureModel creature = CreatureCreate(new Vector3(2f, 0f, 0f), "");
        RunFrames(1);
        // Assert.Same requires the exact Sprite instances returned by AssetManager.GetSprite, not
        // equal-looking copies.
        Assert.Same(AssetManager.GetSprite("characterModels", "char_03_m_v3", 23), ShadowOf(player).GetComponent<SpriteRenderer>().sprite);
        Assert.Same(AssetManager.GetSprite("creatures", "creature_001", 5), ShadowOf(creature).GetComponent<SpriteRenderer>().sprite);

        SpriteRenderer head = player.transform.Find("head").gameObject.AddComponent<SpriteRenderer>();
        // This frame comes straight from Resources; after one frame it must be replaced by
        // AssetManager's frame of the same index.
        head.sprite = Resources.LoadAll<Sprite>("images/characterModels/char_03_m_v3")[2];
        Sprite foreign = Resources.LoadAll<Sprite>("images/characterModels/char_03_m_v3")[1];
        creature.GetComponent<SpriteRenderer>().sprite = foreign;
        RunFrames(1);

        Assert.Same(AssetManager.GetSprite("characterModels", "char_03_m_v3", 2), head.sprite);
        Assert.Same(AssetManager.GetSprite("characterModels", "char_03_m_v3", 0), player.GetComponent<SpriteRenderer>().sprite);
        // The creature's sprite comes from the player's sheet, not its own, and stays as it is.
        Assert.Same(foreign, creature.GetComponent<SpriteRenderer>().sprite);
    }

    /// <summary>
    /// The head and FaceExpression children are made inside setup, so they exist before the model
    /// is activated.
    /// </summary>
    private static CharacterModel SceneCreate(Vector3 position)
    {
        SingletonsCreate();
        new GameObject("TouchScreenControls", typeof(TouchScreenControls));
        CharacterModel player = ModelCreate<CharacterModel>("Player", position, "images/characterModels/char_03_m_v3", model =>
        {
            model._controlledByUser = true;
            GameObject head = new GameObject("head");
            head.transform.parent = model.transform;
            GameObject face = new GameObject("FaceExpression", typeof(FaceExpression), typeof(Animator));
            face.transform.parent = head.transform;
        });
        // The frame lets the new components start before the test drives input.
        RunFrames(1);
        return player;
    }

    private static CreatureModel CreatureCreate(Vector3 position, string followTarget)
    {
        CreatureModel creature = ModelCreate<CreatureModel>("Creature", position, "images/creatures/creature_001", model =>
        {
            model._creatureType = 1;
            model._followTarget = followTarget;
        });
        RunFrames(1);
        return creature;
    }

    /// <summary>
    /// Array.Find returns null when no shadow matches, unlike the Single lookups in MapTests.
    /// </summary>
    private static EnvironmentObjectShadow ShadowOf(Component model)
    {
        Vector3 pos = model.transform.position;
        return Array.Find(EngineHost.FindAll<EnvironmentObjectShadow>(), s => Math.Abs(s.transform.position.x - pos.x) < 0.001f && Math.Abs(s.transform.position.y - pos.y) < 0.001f);
    }

    private static void AssertAt(Vector3 actual, float x, float y, float z)
    {
        Assert.Equal(x, actual.x, 0.001f);
        Assert.Equal(y, actual.y, 0.001f);
        Assert.Equal(z, actual.z, 0.001f);
    }
}
