using System;
using System.Collections;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Unpacks what RMSWebLoad downloads. A data package (.zfp) is a zip archive whose entries are
/// the data files, written under the save folder by their entry names. An asset bundle comes
/// gzip-compressed or as it is, and is written to the given path. Each work step yields a frame
/// so a large package does not stall the loading screen.
/// </summary>
public class CompressManager : Singleton<CompressManager>
{
    private const int ENTRIES_PER_FRAME = 8;

    public IEnumerator DataReadAndDeCompress(byte[] data)
    {
        if (data == null || data.Length == 0)
        {
            D.error("CompressManager: empty data package");
            yield break;
        }

        ZipArchive archive = null;
        try
        {
            archive = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);
        }
        catch (Exception e)
        {
            D.error("CompressManager: bad data package " + e.Message);
            yield break;
        }

        using (archive)
        {
            int done = 0;
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                // Folder entries have no name part and hold nothing.
                if (string.IsNullOrEmpty(entry.Name))
                    continue;

                if (!Extract(entry))
                    yield break;

                if (++done % ENTRIES_PER_FRAME == 0)
                    yield return null;
            }
        }
    }

    public IEnumerator Decompress(byte[] data, string savePath)
    {
        if (data == null)
        {
            D.error("CompressManager: no data for " + savePath);
            yield break;
        }

        yield return null;

        try
        {
            byte[] output = IsGZip(data) ? GUnzip(data) : data;
            string dir = Path.GetDirectoryName(savePath);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllBytes(savePath, output);
        }
        catch (Exception e)
        {
            D.error("CompressManager: decompress " + savePath + " failed. " + e.Message);
        }
    }

    private static bool Extract(ZipArchiveEntry entry)
    {
        string path = RMSGlobal.GetSaveDataPath(entry.FullName.Replace('\\', '/'));
        try
        {
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);

            using (Stream input = entry.Open())
            using (FileStream output = new FileStream(path, FileMode.Create))
            {
                input.CopyTo(output);
            }
        }
        catch (Exception e)
        {
            D.error("CompressManager: extract " + entry.FullName + " failed. " + e.Message);
            return false;
        }
        return true;
    }

    private static bool IsGZip(byte[] data)
    {
        return data.Length >= 2 && data[0] == 0x1f && data[1] == 0x8b;
    }

    private static byte[] GUnzip(byte[] data)
    {
        using (GZipStream gz = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
        using (MemoryStream output = new MemoryStream())
        {
            gz.CopyTo(output);
            return output.ToArray();
        }
    }
}
