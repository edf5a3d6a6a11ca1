using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, on a fresh engine and an empty save folder.</summary>
static class Play
{
    public static void Scene(string scene, string savedPrefs = null)
    {
        Host.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        if (savedPrefs != null)
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"), savedPrefs);
        }
        Scenes.Register();
        Host.LoadScene(scene);
        Host.Frame();
    }

    public static Transform Canvas { get { return Object.FindObjectOfType<Canvas>().transform; } }

    public static string Text(string path) { return Canvas.Find(path).GetComponent<Text>().text; }
}
