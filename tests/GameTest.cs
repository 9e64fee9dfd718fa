using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Each test starts a fresh world whose scenes the example builds, as the start plays them.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        File.Delete(PlayerPrefs.FileName);
        NewRun();
    }

    /// <summary>A fresh start of the program; only PlayerPrefs stays.</summary>
    protected static void NewRun()
    {
        Runtime.Reset();
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
    }

    protected static void Load(string scene) => SceneManager.LoadScene(scene);

    protected static void Frames(int count, params KeyCode[] keys)
    {
        Input.Hold(keys);
        for (int i = 0; i < count; i++) Runtime.Step();
    }

    /// <summary>Scrolls the stage on until its local x stands at world x.</summary>
    protected static void ScrollTo(float local, float world) => GameObject.Find("Stage").transform.position = new Vector3(world - local, 0, 0);

    protected static Player Ship => Player.instance;

    /// <summary>Puts a copy of a prefab on the ship, the way an enemy's drop or shot arrives.</summary>
    protected static GameObject AtShip(GameObject prefab, float dx = 0, float dy = 0) =>
        Object.Instantiate(prefab, Ship.transform.position + new Vector3(dx, dy, 0), Quaternion.identity);
}
