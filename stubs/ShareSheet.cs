// Stand-in for the device's share sheet: what would be shared is written into a folder under
// persistentDataPath ("shared"), and the answer comes a second later, once the user has picked an
// app. Sharing an image that does not exist fails.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class ShareSheet
{
    public static float answerSeconds = 1f;

    public static void Share(string text, string imagePath, string[] appContents, Action<bool> done)
    {
        bool ok = imagePath == null || File.Exists(imagePath);
        if (ok)
        {
            var dir = Path.Combine(Application.persistentDataPath, "shared");
            Directory.CreateDirectory(dir);
            var lines = new[] { text ?? "", imagePath ?? "" };
            File.WriteAllLines(Path.Combine(dir, DateTime.Now.Ticks + ".txt"), lines.Concat(appContents));
        }
        PlayerLoop.Schedule(answerSeconds, () => done(ok));
    }
}
