// Stand-in for the game's download server: serves the version list, the patch and base package lists, the encrypted resource list, each Assets/Bundles/<bundle>/ folder as a zip bundle, the data tables of Assets/Data and the MyCard order page's auth code, over HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MyIails;
using Newtonsoft.Json;

/// <summary>
/// The player uses this server as its HTTP proxy, so requests arrive with the game's own host
/// names in absolute URIs; they are answered by path alone:
///   .../ResourcePath_ANDROID.txt                      version list (TVersion[] for the client's release)
///   .../&lt;ver&gt;/PatchData/Android/PatchDataList.txt        patch list (plain JSON AssetInfoList)
///   .../&lt;ver&gt;/BasePackage/Android/BasePackageList.txt    base package list (plain JSON AssetInfoList)
///   .../&lt;ver&gt;/PatchData|BasePackage/Android/Data.zfp     the data tables as a zip package
///   .../&lt;ver&gt;/ResourcesAndroid/ResourceList.txt          asset list, encrypted with RMSGlobal.DEScrypt
///   .../&lt;ver&gt;/ResourcesAndroid/&lt;bundle&gt;.unity3d          a bundle folder as a zip
///   .../&lt;ver&gt;/Data/&lt;table&gt;.dat                          one data table (Assets/Data/&lt;table&gt;.bytes)
///   .../&lt;ver&gt;/Notice.txt                                 the notice (Assets/Data/Notice.txt)
///   .../MyCard/GetAuthCode?FacTradeSeq=...                  a MyCard order's auth code (MyCardAuth)
/// Everything is built once at Start from the files on disk; bundle zips get fixed entry times
/// so the same files always give the same bytes, CRC and size.
/// </summary>
public sealed class ResourceServer
{
    public const string DATA_VERSION = "1";
    private const string DATA_PACKAGE = "Data";

    private readonly string mAssetsRoot;
    private readonly int mPort;
    private readonly Dictionary<string, byte[]> mFiles = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
    private TcpListener mListener;
    private CancellationTokenSource mStop;

    public ResourceServer(string assetsRoot, int port)
    {
        mAssetsRoot = assetsRoot;
        mPort = port;
    }

    /// <summary>The port listened on (the one the system picked when constructed with 0).</summary>
    public int Port { get { return mListener != null ? ((IPEndPoint)mListener.LocalEndpoint).Port : mPort; } }

    public void Start()
    {
        Build();
        mStop = new CancellationTokenSource();
        mListener = new TcpListener(IPAddress.Loopback, mPort);
        mListener.Start();
        Task.Run(() => AcceptLoop(mStop.Token));
        Console.WriteLine("ResourceServer: http://127.0.0.1:{0}/ ({1} files)", Port, mFiles.Count);
    }

    public void Stop()
    {
        if (mStop != null)
            mStop.Cancel();
        if (mListener != null)
            mListener.Stop();
        mListener = null;
    }

    // ------------------------------------------------------------------ catalogue

    private void Build()
    {
        mFiles.Clear();

        // Version list: the client's release maps to this data version.
        TVersion[] versions = { new TVersion { ExeVer = GConst.ReleaseVersion, DataVer = DATA_VERSION } };
        Put(RMSGlobal.RESOURCES_PATH_FILENAME, JsonConvert.SerializeObject(versions));

        // Data tables, one by one and as one package.
        string dataDir = Path.Combine(mAssetsRoot, "Data");
        Dictionary<string, byte[]> dataFiles = new Dictionary<string, byte[]>();
        if (Directory.Exists(dataDir))
        {
            foreach (string path in SortedFiles(dataDir))
            {
                string name = Path.GetFileName(path);
                byte[] bytes = File.ReadAllBytes(path);
                dataFiles.Add(name, bytes);
                if (Path.GetExtension(name) == RMSGlobal.BYTES_FORMAT)
                    Put("Data/" + Path.GetFileNameWithoutExtension(name) + ".dat", bytes);
                else
                    Put(name, bytes);
            }
        }

        byte[] package = Zip(dataFiles);
        AssetInfoList packageList = new AssetInfoList();
        packageList.Version = DATA_VERSION;
        packageList.AddAssetsInfo(DATA_PACKAGE, new AssetsInfo(DATA_PACKAGE, RMSGlobal.PATCHDATA_FOLDERNAME, DATA_PACKAGE, Crc(package), package.Length));
        string packageJson = JsonConvert.SerializeObject(packageList, Formatting.Indented);
        Put(RMSGlobal.PATCHDATA_PATH + RMSGlobal.PATCHDATA_LIST_FILENAME + RMSGlobal.TXT_FORMAT, packageJson);
        Put(RMSGlobal.BASEPACKAGE_PATH + RMSGlobal.BASEPACKAGE_LIST_FILENAME + RMSGlobal.TXT_FORMAT, packageJson);
        Put(RMSGlobal.PATCHDATA_PATH + DATA_PACKAGE + RMSGlobal.ZFP_FORMA, package);
        Put(RMSGlobal.BASEPACKAGE_PATH + DATA_PACKAGE + RMSGlobal.ZFP_FORMA, package);

        // Bundles: each folder one zip; every file in it is an asset found by its name.
        AssetInfoList resourceList = new AssetInfoList();
        resourceList.Version = DATA_VERSION;
        string bundleDir = Path.Combine(mAssetsRoot, "Bundles");
        if (Directory.Exists(bundleDir))
        {
            string[] bundles = Directory.GetDirectories(bundleDir);
            Array.Sort(bundles, StringComparer.Ordinal);
            foreach (string dir in bundles)
            {
                string bundle = Path.GetFileName(dir);
                Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
                foreach (string path in SortedFiles(dir))
                    entries.Add(Path.GetRelativePath(dir, path).Replace('\\', '/'), File.ReadAllBytes(path));

                byte[] zip = Zip(entries);
                long crc = Crc(zip);
                Put(RMSGlobal.RESOURCES_PLATFORM_PATH + bundle + RMSGlobal.RESOURCES_EXTENSION, zip);

                foreach (string entry in entries.Keys)
                {
                    string asset = Path.GetFileNameWithoutExtension(entry);
                    string assetPath = RMSGlobal.ASSETS_PATH + "Bundles/" + bundle + "/" + entry;
                    resourceList.AddAssetsInfo(asset, new AssetsInfo(asset, assetPath, bundle, crc, zip.Length));
                }
            }
        }
        Put(RMSGlobal.RESOURCES_PLATFORM_PATH + RMSGlobal.RESOURCES_LIST_FILENAME + RMSGlobal.TXT_FORMAT,
            RMSGlobal.DEScrypt(JsonConvert.SerializeObject(resourceList, Formatting.Indented)));
    }

    private void Put(string path, string text)
    {
        Put(path, Encoding.UTF8.GetBytes(text));
    }

    private void Put(string path, byte[] bytes)
    {
        mFiles[path] = bytes;
    }

    private static string[] SortedFiles(string dir)
    {
        string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
        Array.Sort(files, StringComparer.Ordinal);
        return files;
    }

    private static readonly DateTimeOffset ENTRY_TIME = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

    private static byte[] Zip(Dictionary<string, byte[]> entries)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                foreach (KeyValuePair<string, byte[]> item in entries)
                {
                    ZipArchiveEntry entry = zip.CreateEntry(item.Key, CompressionLevel.Optimal);
                    entry.LastWriteTime = ENTRY_TIME;
                    using (Stream s = entry.Open())
                        s.Write(item.Value, 0, item.Value.Length);
                }
            }
            return ms.ToArray();
        }
    }

    /// <summary>
    /// The CRC the client's RMSGlobal.GetFileCRC computes for a file.
    /// </summary>
    private static long Crc(byte[] data)
    {
        SevenZip.CRC crc = new SevenZip.CRC();
        crc.Update(data, 0, (uint)data.Length);
        return crc.GetDigest();
    }

    /// <summary>
    /// The file a request path names: the part after the data version folder, or after the
    /// project folder for the version list.
    /// </summary>
    private byte[] Lookup(string absolutePath)
    {
        string path = Uri.UnescapeDataString(absolutePath).TrimStart('/');
        if (path.EndsWith("/" + RMSGlobal.RESOURCES_PATH_FILENAME, StringComparison.OrdinalIgnoreCase) || path == RMSGlobal.RESOURCES_PATH_FILENAME)
            return Get(RMSGlobal.RESOURCES_PATH_FILENAME);

        string marker = "/" + DATA_VERSION + "/";
        int index = ("/" + path).IndexOf(marker, StringComparison.Ordinal);
        if (index < 0)
            return null;
        return Get(("/" + path).Substring(index + marker.Length));
    }

    /// <summary>
    /// The game's MyCard order page (CashFlowDataMyCard.MyCardAuthUrl): an order's auth code, which
    /// the client hands to the MyCard SDK, made of the order's trade number. The order is not paid by
    /// it: the SDK (the engine's stand-in) answers cancelled, and the points page (MyCard/AddPoint)
    /// is not answered (404).
    /// </summary>
    private static byte[] MyCardAuth(Uri uri)
    {
        if (!uri.AbsolutePath.EndsWith("/MyCard/GetAuthCode", StringComparison.Ordinal))
            return null;
        string query = uri.Query.TrimStart('?');
        foreach (string part in query.Split('&'))
            if (part.StartsWith("FacTradeSeq=", StringComparison.Ordinal))
                return Encoding.UTF8.GetBytes("AUTH_" + Uri.UnescapeDataString(part.Substring("FacTradeSeq=".Length)));
        return null;
    }

    private byte[] Get(string key)
    {
        byte[] bytes;
        return mFiles.TryGetValue(key, out bytes) ? bytes : null;
    }

    // ------------------------------------------------------------------ HTTP

    private async Task AcceptLoop(CancellationToken stop)
    {
        while (!stop.IsCancellationRequested)
        {
            TcpClient client;
            try
            {
                client = await mListener.AcceptTcpClientAsync(stop);
            }
            catch (Exception)
            {
                return;
            }
            _ = Task.Run(() => Serve(client));
        }
    }

    private void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                stream.ReadTimeout = 10000;
                string requestLine = ReadLine(stream);
                if (string.IsNullOrEmpty(requestLine))
                    return;
                // Headers are read and ignored; only GET (and HEAD) are served.
                string header;
                while (!string.IsNullOrEmpty(header = ReadLine(stream)))
                {
                }

                string[] parts = requestLine.Split(' ');
                if (parts.Length < 2)
                    return;

                string method = parts[0];
                string target = parts[1];
                Uri uri;
                if (!Uri.TryCreate(target, UriKind.Absolute, out uri))
                    uri = new Uri(new Uri("http://127.0.0.1/"), target);

                byte[] body = (method == "GET" || method == "HEAD") ? Lookup(uri.AbsolutePath) ?? MyCardAuth(uri) : null;
                int status = body != null ? 200 : 404;
                if (body == null)
                    body = Encoding.UTF8.GetBytes("Not Found");
                Console.WriteLine("ResourceServer: {0} {1} -> {2}", method, uri.AbsolutePath, status);

                string head = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: application/octet-stream\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n",
                    status, status == 200 ? "OK" : "Not Found", body.Length);
                byte[] headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                if (method != "HEAD")
                    stream.Write(body, 0, body.Length);
                stream.Flush();
            }
            catch (IOException)
            {
            }
            catch (SocketException)
            {
            }
        }
    }

    private static string ReadLine(Stream stream)
    {
        StringBuilder sb = new StringBuilder();
        int b;
        while ((b = stream.ReadByte()) >= 0)
        {
            if (b == '\n')
                break;
            if (b != '\r')
                sb.Append((char)b);
        }
        return b < 0 && sb.Length == 0 ? null : sb.ToString();
    }
}
