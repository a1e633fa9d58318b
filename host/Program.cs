// The start: plays the Unity player's part. `dotnet run --project host [SCENE]` loads build index 0
// (or the named scene), runs its first frame, then reads one command a line from standard input
// until it ends (see Commands), running one frame after each command.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        Scenes.RegisterAll();
        if (args.Length > 0 && int.TryParse(args[0], out int index)) SceneManager.LoadScene(index);
        else if (args.Length > 0) SceneManager.LoadScene(args[0]);
        else SceneManager.LoadScene(0);
        if (SceneManager.GetActiveScene().buildIndex < 0)
        {
            Console.WriteLine("error: no scene " + args[0]);
            return 2;
        }
        Engine.Frame();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            if (Commands.Run(line)) Engine.Frame();
        PlayerPrefs.Save();
        return 0;
    }
}
