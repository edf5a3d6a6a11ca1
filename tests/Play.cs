using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, on a fresh engine and an empty save folder.</summary>
static class Play
{
    static StringWriter output;

    public static void Scene(string scene, string savedPrefs = null)
    {
        Host.Reset();
        Console.SetOut(output = new StringWriter());
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        if (savedPrefs != null)
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"), savedPrefs);
        }
        Scenes.Register();
        Host.LoadScene(scene);
        Host.Frame();
    }

    /// <summary>What the game wrote out so far (sounds, ads).</summary>
    public static string Output { get { return output.ToString(); } }

    public static Transform Canvas { get { return UnityEngine.Object.FindObjectOfType<Canvas>().transform; } }

    public static string Text(string path) { return Canvas.Find(path).GetComponent<Text>().text; }

    public static bool Shown(string path) { return Canvas.Find(path).gameObject.activeInHierarchy; }

    public static void Click(string path) { Assert.Null(Program.Click(path)); }

    public static void Tap()
    {
        Host.Press();
        Host.Frame();
    }

    /// <summary>The newest layer at layer i's height.</summary>
    public static Transform Layer(int i)
    {
        Transform m = Manager.instance.transform;
        return Enumerable.Range(0, m.childCount).Select(m.GetChild).Last(t => Math.Abs(t.localPosition.y + i * Manager.unitGap) < 0.01f);
    }

    /// <summary>Piece 0, breakable in every layer type, lies under the ball at 0 degrees; at 90, piece 9, which no type breaks.</summary>
    public const float Breakable = 0, Kill = 90;

    public static void Turn(int layer, float angle) { Layer(layer).eulerAngles = new Vector3(0, angle, 0); }

    /// <summary>Runs frames until the condition holds, at most the given seconds.</summary>
    public static void Until(Func<bool> condition, float seconds = 5)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++)
        {
            Host.Frame();
        }
        Assert.True(condition());
    }
}
