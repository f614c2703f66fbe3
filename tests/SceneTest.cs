using System;
using UnityEngine;
using Xunit;
using game;

// The stand-in's scene is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh scene of the stand-in and builds the part of the game's scene that
/// it needs, as the scene file would hold it.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        EngineHost.ClearScene();
    }

    /// <summary>
    /// The main camera as the example sets it: 100 pixels to the unit, the origin mid-screen.
    /// </summary>
    protected static Camera CameraCreate()
    {
        GameObject gObj = new GameObject("Main Camera");
        gObj.tag = "MainCamera";
        Camera camera = gObj.AddComponent<Camera>();
        camera.orthographicSize = 3.6f;
        gObj.transform.position = new Vector3(0f, 0f, -10f);
        return camera;
    }

    /// <summary>
    /// The camera and the scene's singletons: GameController, AssetManager, EventManager.
    /// </summary>
    protected static void SingletonsCreate()
    {
        CameraCreate();
        new GameObject("GameController", typeof(GameController));
        new GameObject("AssetManager", typeof(AssetManager));
        new GameObject("EventManager", typeof(EventManager));
    }

    /// <summary>
    /// A model built inactive with a sprite of its sheet, a collider and an Animator; the
    /// setup sets its fields before it is activated, so that OnEnable sees them.
    /// </summary>
    protected static T ModelCreate<T>(string name, Vector3 position, string spriteSheet, Action<T> setup) where T : Component
    {
        GameObject gObj = new GameObject(name);
        gObj.SetActive(false);
        gObj.transform.position = position;
        gObj.AddComponent<SpriteRenderer>().sprite = Resources.LoadAll<Sprite>(spriteSheet)[0];
        gObj.AddComponent<BoxCollider2D>().size = new Vector2(0.28f, 0.28f);
        gObj.AddComponent<Animator>();
        T model = gObj.AddComponent<T>();
        setup(model);
        gObj.SetActive(true);
        return model;
    }

    protected static void RunFrames(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineHost.RunFrame();
        }
    }

    /// <summary>
    /// Holds the key for that many frames, then releases it in one more.
    /// </summary>
    protected static void HoldKey(KeyCode key, int frames)
    {
        Input.SetKey(key, true);
        RunFrames(frames);
        Input.SetKey(key, false);
        RunFrames(1);
    }

    /// <summary>
    /// Where an object stands on the screen, in pixels.
    /// </summary>
    protected static Vector2 ScreenPoint(GameObject gObj)
    {
        return Camera.main.WorldToScreenPoint(gObj.transform.position);
    }
}
