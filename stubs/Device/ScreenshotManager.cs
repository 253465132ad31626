// Stand-in for ScreenshotManager (the phone's photo gallery): SaveExisting writes the PNG bytes it is given
// as NAME.png into the `gallery` folder of the data folder (Application.persistentDataPath), then tells the
// caller the image is saved (its ImageAssetSaved message, which TakeScreenshot has for this).
using System.Collections;
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
    /// <summary>Run as a coroutine. The third argument (src passes false) changes nothing here.</summary>
    public static IEnumerator SaveExisting(byte[] bytes, string fileName, bool flag, MonoBehaviour caller)
    {
        string folder = Path.Combine(Application.persistentDataPath, "gallery");
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, fileName + ".png"), bytes ?? new byte[0]);
        if (caller != null) caller.SendMessage("ImageAssetSaved", SendMessageOptions.DontRequireReceiver);
        yield break;
    }
}
