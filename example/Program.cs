// The start: plays the Unity player's part and no more. It points the engine stand-in at Assets/Resources and a
// save folder, creates the "Main" object with Splash, and steps frames until the application quits.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        EngineHost.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
        EngineHost.SaveFolder = Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "save")).FullName;

        new GameObject("Main").AddComponent<Splash>();
        int frames = EngineHost.Run(int.MaxValue);

        Console.WriteLine("Stopped after " + frames + " frame(s), quit asked: " + EngineHost.QuitRequested
            + ", active scene: " + SceneManager.GetActiveScene().name
            + ", first_run_time saved: " + PlayerPrefs.HasKey("first_run_time"));
        return 0;
    }
}
