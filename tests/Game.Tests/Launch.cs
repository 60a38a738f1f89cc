using System.IO;
using System.Linq;
using UnityEngine;

// A fresh launch of the game through the host example, on a new save folder unless one is given
public static class Launch
{
    public static string NewSave() { return Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName()); }

    public static string Start(string save = null, string server = null)
    {
        save = save ?? NewSave();
        // the same random choices each run, so that the pet's wandering repeats
        UnityEngine.Random.seed = 1;
        Host.Launch(save, server);
        return save;
    }

    // Quits (the game saves) and launches again on the same save
    public static void Restart(string save, string server = null)
    {
        EngineLoop.Quit();
        UnityEngine.Random.seed = 1;
        Host.Launch(save, server);
    }

    // A copy of the server stand-in whose files can be changed
    public static string Server()
    {
        string from = Host.FindUp("stubs/server");
        string to = NewSave();
        foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string dest = Path.Combine(to, Path.GetRelativePath(from, f));
            Directory.CreateDirectory(Path.GetDirectoryName(dest));
            File.Copy(f, dest);
        }
        return to;
    }

    public static string Url(string server) { return new System.Uri(server + "/").AbsoluteUri; }

    public static bool Played(string clip) { return AudioSource.playedAtPoint.Any(c => c.name == clip); }

    public static T Find<T>(string name) where T : Component { return Host.Find(name).GetComponent<T>(); }
}
