/*
 * Saves a screenshot named after the logged-in account and does nothing when no account name is
 * set. On Android a coroutine reads the finished frame into a texture, encodes it as PNG, appends
 * the file name to a log in persistent storage, and writes the image to a fixed pictures folder.
 * Platforms other than Android and iPhone use Application.CaptureScreenshot with the same name.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;


public class PhotoSys
{
    private static string File_Name
    {
        // The name depends only on the account, so each new capture for that account overwrites
        // the previous one.
        get { return string.Format("TSM_{0}.png", Singleton<LoginManager>.Inst.mNomalAcc); }
    }

    private static string Path_save;
    private static string destination;
    private static string File_Path
    {
        get { return Application.persistentDataPath + "/takePhotoLog.txt"; }
    }
    /// <summary>
    /// 拍照
    /// </summary>
    public static void SaveCaptureScreenshot()
    {
        if (string.IsNullOrEmpty(Singleton<LoginManager>.Inst.mNomalAcc))
        {
            return;
        }
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                CoroutineMgr.StartCoroutineEx(SaveAndroidPhoto());
                break;
            case RuntimePlatform.IPhonePlayer:
                CoroutineMgr.StartCoroutineEx(SaveIOSPhoto());
                break;
            default:
                Application.CaptureScreenshot(File_Name);
                break;
        }
    }
    /// <summary>
    /// 保存圖片，Android
    /// </summary>
    /// <returns></returns>
    private static System.Collections.IEnumerator SaveAndroidPhoto()
    {
        // Waiting for the end of the frame lets ReadPixels capture the fully rendered screen.
        yield return new WaitForEndOfFrame();

        Texture2D t = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        t.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);
        // The PNG bytes are taken before the texture is destroyed, so they remain valid for the
        // file write.
        byte[] bytes = t.EncodeToPNG();
        t.Compress(true);
        t.Apply();
        Object.Destroy(t);

        FileInfo ft = new FileInfo(File_Path);
        StreamWriter sw;
        // The log is created on first use and appended to afterwards, one line per capture.
        if (!ft.Exists)
        {
            sw = ft.CreateText();

        }
        else
        {
            sw = ft.AppendText();
        }
        sw.WriteLine(File_Name);
        sw.Close();
        sw.Dispose();

        if (Application.platform == RuntimePlatform.Android)
        {
            destination = "/mnt/sdcard/Pictures/TSM_photo";
            // The folder is created if it is missing; Path_save is only set inside this Android
            // branch.
            if (!Directory.Exists(destination))
            {
                Directory.CreateDirectory(destination);
            }
            Path_save = destination + "/" + File_Name;
        }
        File.WriteAllBytes(Path_save, bytes);
    }

    private static System.Collections.IEnumerator SaveIOSPhoto() 
    {
        yield return null;
    }
}
