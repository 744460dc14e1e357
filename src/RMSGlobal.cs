/*
 * Resolves where asset bundles and data packages come from and go to, looks up the data version
 * for this build, offers file, hash and DES string helpers, and runs parallel HTTP downloads of
 * compressed packages. The URL helpers all start from GetRMSPath, which uses
 * RESOURCES_VERSION_PATH, so LoadResourcePath must finish before server URLs carry the version
 * folder. RMSWebLoad.WebRequestLoad creates one RequestState per file, and async callbacks stream
 * each response to a temporary .zfp file. The polling IsEnd property then decompresses finished
 * downloads one at a time on coroutines. Static counters shared by both classes feed the progress
 * properties, and errors raised on callback threads are acted on at the next IsEnd poll.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using MyIails;

/// <summary>
/// RMS常量
/// </summary>
public class RMSGlobal
{/// <summary>
 /// 遊戲名稱
 /// </summary>
    public static readonly string PROJECT_NAME = GConst.Project_Name;
    public static readonly string PROJECT_HTTP_ADDRESS = GConst.Project_HTTP_Address;
    public static readonly string PROJECT_FTP_ADDRESS = GConst.Project_FTP_Address;
    public static readonly string PROJECT_FTP_USERNAME = GConst.Project_FTP_Account;
    public static readonly string PROJECT_FTP_PASSWORD = "YOUR_FTP_PASSWORD";
    public const string PROJECT_ENCRYPT_KEY = "CHANGEME";
    public const string PROJECT_ENCRYPT_IV = "CHANGEIV";
    public const string RESOURCES_PATH_FILENAME = "ResourcePath_ANDROID.txt";                                  //路徑檔名
    public const string DATA_COMPARE_FILENAME = "DataCompare_ANDROID.txt";
    public const string BUNDLE_NAME = "AssetsBundles_ANDROID";
    public static readonly string PROJECT_MAIN_SCENE = "Assets/02.Scenes/Main.unity";   //遊戲主場景名稱
    public static readonly string HTTP_PATH = "http://" + PROJECT_HTTP_ADDRESS + "/" + PROJECT_NAME + "/";
    /// <summary>
    /// Path separators here are doubled slashes, and FTP_DATA_DIR continues that form with
    /// "Data//".
    /// </summary>
    public static readonly string FTP_PATH = "ftp://" + PROJECT_FTP_ADDRESS + "//";
    public static readonly string FTP_DATA_DIR = FTP_PATH + "Data//";
    /// <summary>
    /// Both version fields stay empty until LoadResourcePath finds a match for this build, and
    /// ResetRMS empties them again.
    /// </summary>
    public static string RESOURCES_VERSION_PATH = string.Empty;
    public static string RESOURCES_VERSION = string.Empty;


    public static string FTP_RESOURCE_PATH { get { return FTP_PATH + "ResourcesAndroid//" ; } }
    public static string RESOURCES_PLATFORM_PATH { get { return "ResourcesAndroid/"; } }

    /// <summary>
    /// Reads RESOURCES_VERSION on every access, so it follows the current version; e.g. version
    /// "12" gives "Product_12".
    /// </summary>
    public static string BASEPACKAGE_PRODUCT_FOLDERNAME { get { return string.Format("Product_{0}", RESOURCES_VERSION);  } }
    public static string PATCHDATA_PATH { get { return "PatchData/Android/" ; } }
    /// <summary>
    /// The prefix is concatenated before formatting, and only the {0} in the literal tail is
    /// replaced; e.g. version "12" gives FTP_PATH + "Product_12/ANDROID/12/ResourcesAndroid//".
    /// </summary>
    public static string FTP_BASEPACKAGE_RESOURCE_PATH { get { return string.Format(FTP_PATH + BASEPACKAGE_PRODUCT_FOLDERNAME + "/ANDROID/{0}/ResourcesAndroid//", RESOURCES_VERSION); } }
    public static string BASEPACKAGE_PATH { get { return "BasePackage/Android/"; } }
    
    public const string RESOURCES_LIST_FILENAME = "ResourceList";                                              //資源檔名
    public const string UNITY_FILE = ".u3d";                                                                   //unity格式
    public const string ALL_UNITY_FILE = "*.u3d";                                                               //unity格式
    public const string RESOURCES_EXTENSION = ".unity3d";                                                       //AssetsBundle後綴 
    public const string RESOURCESBUILD_PATH = "ResourcesBuild/";

    public const string ASSETBUNDLE_TEMP_PATH = "Resources_temp/";                                              //暫存檔名 
    public const string RESOURCES_PATH_FOLDERNAME = "Resources";
    public const string RESOURCES_PATH_TEMP = "Resources_temp/";                                                //暫存檔名 
    public const string SAVE_BUNBLE_PATH = "Z_AssetsBundleData/";                                               //Z:放最後面
    public const string SAVE_BUNBLE_PATH_DATA = "Z_AssetsBundleData/Bundle/";                                  //bundle檔讀取路徑
    public const string RMSDATA_SAVE = "Z_AssetsBundleData";                                                    //RMS存放暫存檔名
      
    public const string ASSETS_PATH = "Assets/";                                                                //路徑
    public const string BUNDLE_PATH = "AssetsBundles_ANDROID/";                                               //路徑
    public const int ONE_MEGABYTES_TO_BYTES = 1048576;                                                          //bytes轉MB(1mb = 1024*1024 bytes = 1048576)
    public const int MEGABYTES = 10;                                                                            //MB
    public const int SWITCH_DOWNLOAD_BASEPACKAGE_COUNT_LIMIT = 60;
    /// <summary>
    /// 73400320 bytes is 70 × 1048576, i.e. 70 MB.
    /// </summary>
    public const long SWITCH_DOWNLOAD_NEWEST_BASEPACKAGE_SIZE_LIMIT = 73400320;
    public const string BYTES_FORMAT = ".bytes";
    public const string ALL_BYTES_FORMAT = "*.bytes";
    public const string TXT_FORMAT = ".txt";
    public const string ALL_TXT_FORMAT = "*.txt";
    public const string ALL_UNITY3D_FORMAT = "*.unity3d";
    public const string ZFP_FORMA = ".zfp";
    public const string ALL_ZFP_FORMA = "*.zfp";
    public const string PATCHDATA_BACKUP = "Patchdata_Backup";
    public const string PATCHDATA_FOLDERNAME = "PatchData";
    public const string PATCHDATA_LIST_FILENAME = "PatchDataList";
    public const string BASEPACKAGE_FOLDERNAME = "BasePackage";
    public const string BASEPACKAGE_LIST_FILENAME = "BasePackageList";
    public const string SAVE_BASEPACKAGE_BUNBLE_PATH = "Z_BasePackAgeData/";                                    //Z:放最後面
    public const string SAVE_BASEPACKAGE_BUNBLE_PATH_DATA = "Z_BasePackAgeData/Bundle/";                        //bundle檔讀取路徑
    public const string SAVE_BASEPACKAGE_BUNBLE_PATH_INFO = "Z_BasePackAgeData/Txt/";                           //info檔讀取路徑
    public const string SAVE_BASEPACKAGE_BUNBLE_PATH_DETAIL_LOG = "Z_BasePackAgeData/DetailLog/";               //紀錄檔路徑  
    public const string BASEPACKAGE_RMSDATA_SAVE = "Z_BasePackAgeData";                                         //RMS存放暫存檔名
    
    public const string DATA_COMPARE_PATH = "DataCompare";                                                      //庫存圖檔的資料夾
    public const string DIFFERENCE_ALL_INFO = "Difference_All_Info";                                            //差異列表統整
    public const string DIFFERENCE_FILES = "Difference_Files";                                                  //差異檔案檔名-------供給資料提供者拿去測試   
    public const string DIFFERENCE_CRC = "Difference_CRC";                                                      //差異檔案crc32-------除錯用       
    public const string DIFFERENCE_BASEPACKAGE_LOG_FOLDERNAME = "DifferenceBasePackage"; 
    public const string DIFFERENCE_RESOURES_LOG_FOLDERNAME = "DifferenceResoures";                                
    public const string LOG_PRODUCE_DIR = "LogProduce";     
    public const string SLASH_MARK = "\\";
    /// <summary>
    /// Key and IV are the ASCII bytes of the constants; DES needs exactly 8 bytes for each, so the
    /// constants must stay 8 ASCII characters or setting des.Key and des.IV throws.
    /// </summary>
    private static readonly byte[] ENCRYPT_KEY = (new ASCIIEncoding()).GetBytes(PROJECT_ENCRYPT_KEY);
    private static readonly byte[] ENCRYPT_IV = (new ASCIIEncoding()).GetBytes(PROJECT_ENCRYPT_IV);

    public static string GetRMSPath()
    {
        string path = Application.absoluteURL;
        if (path != string.Empty)
        {
            int index = path.LastIndexOf("/");
            path = path.Substring(0, index + 1);
        }
        else
        {
            path = HTTP_PATH + RESOURCES_VERSION_PATH;
        }
        return path;
    }

    public static bool ChkSaveDataHaveAB(string name)
    {
        return File.Exists(GetSaveDataPath(name));
    }

    /// <summary>
    /// On iOS the StreamingAssets content sits under dataPath/Raw; Android and every other platform
    /// check streamingAssetsPath/Bundle.
    /// </summary>
    public static bool ChkStreamingAssetsHaveAB(string name)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return File.Exists(Application.streamingAssetsPath + "/Bundle/" + name);
            case RuntimePlatform.IPhonePlayer:
                return File.Exists(Application.dataPath + "/Raw/Bundle/" + name);
            default:
                return File.Exists(Application.streamingAssetsPath + "/Bundle/" + name);
        }
    }

    /// <summary>
    /// Standalone and mobile players load from asset bundles; every other platform, the editor
    /// included, falls back to Resource loading.
    /// </summary>
    public static ELoadType LoadType
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                    return ELoadType.Asset;
                default:
                    return ELoadType.Resource;
            }
        }
    }

    /// <summary>
    /// Returns the version state to its starting point so a later LoadResourcePath call begins
    /// fresh.
    /// </summary>
    public static void ResetRMS()
    {
        RMS.VersionState = EVersionState.Normal;
        RMS.DataVersion = string.Empty;
        RESOURCES_VERSION_PATH = string.Empty;
        RESOURCES_VERSION = string.Empty;
    }

    /// <summary>
    /// Coroutine that downloads the JSON version list and keeps only the first DataVer for each
    /// ExeVer. For example, [{ExeVer:"1.0",DataVer:"5"},{ExeVer:"1.0",DataVer:"6"}] with release
    /// "1.0" gives RESOURCES_VERSION "5" and path "5/". If no entry matches, RMS.GameVersionError
    /// is called. If the request fails, RMS.FTPCheckError is called.
    /// </summary>
    public static IEnumerator LoadResourcePath()
    {
        RMS.VersionState = EVersionState.Normal;
        RESOURCES_VERSION_PATH = string.Empty;
        // ToOADate is a fractional day count, so the query string differs on each call and caches
        // cannot return an old list.
        WWW www = new WWW(HTTP_PATH + RESOURCES_PATH_FILENAME + "?" + DateTime.Now.ToOADate().ToString());
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            TVersion[] version = JsonConvert.DeserializeObject<TVersion[]>(www.text);
            Dictionary<string, string> resourcePaths = new Dictionary<string, string>();
            for (int i = 0; i < version.Length; i++)
            {
                if (!resourcePaths.ContainsKey(version[i].ExeVer))
                {
                    resourcePaths.Add(version[i].ExeVer, version[i].DataVer);
                }
            }
            if (resourcePaths.ContainsKey(GConst.ReleaseVersion))
            {
                RESOURCES_VERSION_PATH = resourcePaths[GConst.ReleaseVersion] + "/";
                RESOURCES_VERSION = resourcePaths[GConst.ReleaseVersion];
            }
            else
            {
                RMS.GameVersionError();
            }
        }
        else
        {
            RMS.FTPCheckError();
        }
        www.Dispose();
        www = null;
    }

    /// <summary>
    /// Fetches the list again and runs callback only if an entry matches both this build's release
    /// version and the data version loaded earlier. A failed request counts as a mismatch, so it
    /// logs out and raises RMS.DataVersionError.
    /// </summary>
    public static IEnumerator CheckSameDataVersion(Action callback)
    {
        bool issame = false;
        WWW www = new WWW(HTTP_PATH + RESOURCES_PATH_FILENAME + "?" + DateTime.Now.ToOADate().ToString());
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            TVersion[] version = JsonConvert.DeserializeObject<TVersion[]>(www.text);
            for (int i = 0; i < version.Length; i++)
            {
                if (version[i].ExeVer == GConst.ReleaseVersion && version[i].DataVer == RESOURCES_VERSION)
                {
                    issame = true;
                    break;
                }
            }
        }
        if (!issame)
        {
            Singleton<LoginManager>.Inst.DoLogout(false);
            RMS.DataVersionError();
        }
        else
        {
            callback();
        }
    }

    /// <summary>
    /// Adds the bundle extension, then prefers a copy in persistent data, then one shipped in
    /// StreamingAssets, and only then the server; e.g. "ui" looks for "ui.unity3d" in that order.
    /// </summary>
    public static string GetUrlPath(string name)
    {
        name += RESOURCES_EXTENSION;
        if (ChkSaveDataHaveAB(name))
        {
            return GetSaveDataUrl(name);
        }
        if (ChkStreamingAssetsHaveAB(name))
        {
            return GetStreamingAssetsUrl(name);
        }
        return GetServerUrl(name);
    }

    public static string GetServerUrl(string name)
    {
        return GetRMSPath() + RESOURCES_PLATFORM_PATH + name + "?" + DateTime.Now.ToOADate().ToString();
    }

    public static string GetSelectVersionServerUrl(string name, string Version)
    {
        string format = "{0}" + Version + "/{1}{2}?{3}";
        return string.Format(format, GetRMSPath(), RESOURCES_PLATFORM_PATH, name, DateTime.Now.ToOADate().ToString());
    }

    public static string GetPatchDataUrl(string name)
    {
        return GetRMSPath() + PATCHDATA_PATH + name + "?" + DateTime.Now.ToOADate().ToString();
    }

    public static string GetBasePackageUrl(string name)
    {
        return GetRMSPath() + BASEPACKAGE_PATH + name + "?" + DateTime.Now.ToOADate().ToString();
    }

    public static string GetBaseServerUrl(string name)
    {
        return GetRMSPath() + name + "?" + DateTime.Now.ToOADate().ToString();
    }

    public static string GetStreamingAssetsUrl(string name)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return Application.streamingAssetsPath + "/Bundle/" + name;
            case RuntimePlatform.IPhonePlayer:
                return "file://" + Application.dataPath + "/Raw/Bundle/" + name;
            default:
                return "file://" + Application.streamingAssetsPath + "/Bundle/" + name;
        }
    }

    public static string GetSaveDataPath(string name)
    {
        return Application.persistentDataPath + "/" + name;
    }

    public static string GetSaveDataUrl(string name)
    {
        string url = string.Empty;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                url = "file://" + Application.persistentDataPath + "/" + name;
                break;
            case RuntimePlatform.IPhonePlayer:
                url = "file://" + Application.persistentDataPath + "/" + name;
                break;
            default:
                url = Application.persistentDataPath + "/" + name;
                Uri uri = new Uri(url);
                url = uri.AbsoluteUri;
                break;
        }
        return url;
    }

    /// <summary>
    /// FileMode.Create overwrites any existing file of that name. Any exception is logged and
    /// reported as false.
    /// </summary>
    public static bool SaveFile(byte[] data, string name)
    {
        try
        {
            string path = GetSaveDataPath(name);
            using (BinaryWriter bw = new BinaryWriter(new FileStream(path, FileMode.Create)))
            {
                bw.Write(data);
            }
            data = null;
        }
        catch (Exception e)
        {
            D.error("Save " + name + " failed. " + e.Message);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the whole file, or null when it is missing or cannot be read. The int cast limits
    /// this to files under 2 GB.
    /// </summary>
    public static byte[] LoadFile(string name)
    {
        try
        {
            string path = GetSaveDataPath(name);
            using (FileStream read = new FileStream(path, FileMode.Open))
            {
                using (BinaryReader br = new BinaryReader(read))
                {
                    return br.ReadBytes((int)read.Length);
                }
            }
        }
        catch (Exception e)
        {
            D.log(string.Format("Load {0} No Found! {1}", name, e.Message));
        }
        return null;
    }

    /// <summary>
    /// Each hash byte is written in uppercase hex with no zero padding, so bytes below 0x10 add one
    /// character. The result only compares equal to strings built the same way.
    /// </summary>
    public static string GetFileMD5(string filePath)
    {
        FileStream file = new FileStream(filePath, FileMode.Open);
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] hash = md5.ComputeHash(file);
        file.Close();
        file.Dispose();
        md5.Clear();
        md5 = null;
        string result = string.Empty;
        for (int i = 0; i < hash.Length; i++)
        {
            result += hash[i].ToString("X");
        }
        return result;
    }

    /// <summary>
    /// Reads the whole file into one buffer, so memory use equals the file size, then returns the
    /// SevenZip CRC digest of those bytes.
    /// </summary>
    public static long GetFileCRC(string filePath)
    {
        FileStream file = new FileStream(filePath, FileMode.Open);
        SevenZip.CRC crc = new SevenZip.CRC();
        long result = 0;
        byte[] buffer = new byte[file.Length];
        file.Read(buffer, 0, buffer.Length);
        file.Seek(0, SeekOrigin.Begin);
        crc.Update(buffer, 0, (uint)file.Length);
        result = crc.GetDigest();
        file.Close();
        file = null;
        crc = null;
        return result;
    }

    /// <summary>
    /// E.g. PadLeftZero(7, 3) gives "007"; a number already wider than totalwidth comes back
    /// unchanged.
    /// </summary>
    public static string PadLeftZero(int num, byte totalwidth)
    {
        return num.ToString().PadLeft(totalwidth, '0');
    }

    /// <summary>
    /// Renames every file matching the pattern, e.g. "a/b.bytes" to "a/b.u3d" with ".u3d".
    /// File.Move throws if a file with the new name already exists.
    /// </summary>
    public static void FileExtensionReName(string rawPath, string rawExtension, string renameExtension, SearchOption searchOption)
    {
        string[] files = Directory.GetFiles(rawPath, rawExtension, searchOption);
        if (files.Length == 0)
        {
            return;
        }
        string path = string.Empty;
        for (int i = 0; i < files.Length; i++)
        {
            path = files[i];
            path = path.Replace("\\", "/");
            File.Move(path, Path.ChangeExtension(path, renameExtension));
        }
    }

    /// <summary>
    /// Encodes the text as UTF-8, encrypts it with DES using the provider's default CBC mode and
    /// PKCS7 padding, and returns Base64. ms is read only after FlushFinalBlock, so the padded last
    /// block is included.
    /// </summary>
    public static string DEScrypt(string data)
    {
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        byte[] bytes = Encoding.UTF8.GetBytes(data);
        des.Key = ENCRYPT_KEY;
        des.IV = ENCRYPT_IV;
        string result = string.Empty;
        using (MemoryStream ms = new MemoryStream())
        {
            using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
            {
                cs.Write(bytes, 0, bytes.Length);
                cs.FlushFinalBlock();
                result = Convert.ToBase64String(ms.ToArray());
            }
        }
        return result;
    }

    /// <summary>
    /// Reverses DEScrypt. Input that is not Base64 throws FormatException, and a wrong key or
    /// corrupted data throws CryptographicException at FlushFinalBlock.
    /// </summary>
    public static string DESdecrypt(string encrypt)
    {
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        des.Key = ENCRYPT_KEY;
        des.IV = ENCRYPT_IV;
        byte[] bytes = Convert.FromBase64String(encrypt);
        using (MemoryStream ms = new MemoryStream())
        {
            using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
            {
                cs.Write(bytes, 0, bytes.Length);
                cs.FlushFinalBlock();
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
    }

    /// <summary>
    /// Copies in 2048-byte chunks until Read returns 0. Exceptions are logged and swallowed, so the
    /// caller cannot tell a partial copy from a full one.
    /// </summary>
    private static void CopyStream(Stream input, Stream output)
    {
        byte[] buffer = new byte[2048];
        int read = 0;
        try
        {
            while ((read = input.Read(buffer, 0, 2048)) > 0)
            {
                output.Write(buffer, 0, read);
            }
            output.Flush();
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }
    }
}

/// <summary>
/// 資源請求狀態
/// </summary>
public class RequestState
{
    /// <summary>
    /// Moves from Loading to LoadEnd in EndLoad, then to End in Clear(true).
    /// </summary>
    public ERequestType mNowtype;
    public ELoadFromType mLoadtype;
    public byte[] mBufferRead;
    public HttpWebRequest mRequest;
    public WebResponse mResponse;
    public Stream mResponseStream;
    public string mLoadPath;
    public string mSavePath;
    public FileStream mSaveStream;
    public Stopwatch mStopwatch;
    public string mFileName;
    public string mAssetName;
    public Action<ELoadFromType,string, bool, bool> mCallback;

    /// <summary>
    /// Chooses source URL and temporary save path by load type. Assets download the .unity3d file
    /// but save it as assetname.zfp, and DeCompress later writes the real bundle. Load types not
    /// listed leave both paths null.
    /// </summary>
    public RequestState(ELoadFromType usetype, string filename, string assetname, Action<ELoadFromType, string, bool, bool> callback)
    {
        mNowtype = ERequestType.Loading;
        mLoadtype = usetype;
        // One buffer per request is reused by each read, and the callbacks keep only one BeginRead
        // outstanding at a time.
        mBufferRead = new byte[RMSWebLoad.BUFFER_SIZE];
        mRequest = null;
        mResponse = null;
        mResponseStream = null;
        switch (mLoadtype)
        {
            case ELoadFromType.BaseData:
                mLoadPath = RMSGlobal.GetBasePackageUrl(assetname + RMSGlobal.ZFP_FORMA);
                mSavePath = string.Format("{0}/{1}{2}", Application.persistentDataPath, assetname, RMSGlobal.ZFP_FORMA);
                break;
            case ELoadFromType.PatchData:
                mLoadPath = RMSGlobal.GetPatchDataUrl(assetname + RMSGlobal.ZFP_FORMA);
                mSavePath = string.Format("{0}/{1}{2}", Application.persistentDataPath, assetname, RMSGlobal.ZFP_FORMA);
                break;
            case ELoadFromType.Assets:
                mLoadPath = RMSGlobal.GetServerUrl(assetname + RMSGlobal.RESOURCES_EXTENSION);
                mSavePath = string.Format("{0}/{1}{2}", Application.persistentDataPath, assetname, RMSGlobal.ZFP_FORMA);
                break;
        }
        mSaveStream = null;
        mStopwatch = new Stopwatch();
        mFileName = filename;
        mAssetName = assetname;
        mCallback = callback;
    }
    /// <summary>
    /// Called when the response arrives, so the stopwatch times the body transfer.
    /// </summary>
    public void StartLoad()
    {
        mStopwatch.Reset();
        mStopwatch.Start();
    }
    /// <summary>
    /// Runs on the callback thread once the response stream returns 0 bytes. Clear(false) closes
    /// the save stream before the state becomes LoadEnd, so IsEnd cannot start decompressing a file
    /// that is still open.
    /// </summary>
    public void EndLoad()
    {
        D.log("End Load : " + mFileName);
        mStopwatch.Stop();
        Clear(false);
        mNowtype = ERequestType.LoadEnd;
        RMSWebLoad.ChangeToDeCompress();

    }
    /// <summary>
    /// Reads the whole temporary file and hands it to CompressManager. Packages go through
    /// DataReadAndDeCompress. Asset bundles are decompressed into their .unity3d save path. The
    /// stream stays open until the inner coroutine finishes.
    /// </summary>
    public IEnumerator DeCompress()
    {
        using (FileStream read = new FileStream(mSavePath, FileMode.Open))
        {
            using (BinaryReader br = new BinaryReader(read))
            {
                switch (mLoadtype)
                {
                    case ELoadFromType.BaseData:
                    case ELoadFromType.PatchData:
                        yield return CoroutineMgr.StartCoroutineEx(Singleton<CompressManager>.Inst.DataReadAndDeCompress(br.ReadBytes((int)read.Length))).coroutine;
                        break;
                    case ELoadFromType.Assets:
                        yield return CoroutineMgr.StartCoroutineEx(Singleton<CompressManager>.Inst.Decompress(br.ReadBytes((int)read.Length), RMSGlobal.GetSaveDataPath(mAssetName + RMSGlobal.RESOURCES_EXTENSION))).coroutine;
                        break;
                }
            }
        }
        D.log("DeCompress End : " + mAssetName);
        // Clear(true) removes this request from the list, which lets IsEnd start the next
        // decompression; the temporary file is deleted after the using blocks have closed it.
        Clear(true);
        File.Delete(mSavePath);
        if (mCallback != null)
        {
            // Success is reported only here, after decompression.
            mCallback(mLoadtype,mFileName, true, true);
        }
  
    }
    /// <summary>
    /// Aborts the request and closes the response and file streams if they exist. With isend it
    /// also marks the request End and counts it as decompressed through RMSWebLoad.Remove.
    /// </summary>
    public void Clear(bool isend = false)
    {
        mStopwatch = null;
        mBufferRead = null;
        if (mRequest != null)
        {
            mRequest.Abort();
        }
        mRequest = null;
        if (mResponse != null)
        {
            mResponse.Close();
        }
        mResponse = null;
        if (mResponseStream != null)
        {
            mResponseStream.Close();
        }
        mResponseStream = null;
        if (mSaveStream != null)
        {
            mSaveStream.Flush();
            mSaveStream.Close();
        }
        mSaveStream = null;
        if (isend)
        {
            mNowtype = ERequestType.End;
            Singleton<RMSWebLoad>.Inst.Remove(this);
        }
    }
}

/// <summary>
/// RMS
/// </summary>
public class RMSWebLoad : Singleton<RMSWebLoad>
{
    /// <summary>
    /// 1024 × 10 = 10240 bytes per read.
    /// </summary>
    public static int BUFFER_SIZE = 1024*10;
    /// <summary>
    /// Keeps at most one decompression coroutine running; Remove clears it when that request
    /// finishes.
    /// </summary>
    private bool mIsDeCompress = false;
    /// <summary>
    /// Set on thread-pool callbacks and read on the main thread only through IsEnd.
    /// </summary>
    private bool mIsLoadError = false;
    private CoroutineMgr.CoroutineEx mCoroutine = null;
    private string mErrorMsg = string.Empty;
    /// <summary>
    /// Static list shared by all requests. It is added to in WebRequestLoad and removed from by
    /// Remove and ClearAll.
    /// </summary>
    static List<RequestState> mRequestList = new List<RequestState>();
    /// <summary>
    /// Set on the first IsEnd poll; until then LoadProgress reports 0 while AddLoadSize totals may
    /// still be growing.
    /// </summary>
    private static bool mIsAddEnd = false;
    /// <summary>
    /// Downloads not yet finished, changed only under mCountLock.
    /// </summary>
    private static int mLoadCount = 0;
    private static long mAllLoadSize = 0;
    /// <summary>
    /// Bytes received so far across all downloads, added with Interlocked from read callbacks.
    /// </summary>
    private static long mLoadingSize = 0;
    /// <summary>
    /// Despite the float type, these count files: downloads finished and decompressions finished.
    /// </summary>
    private static float mAllDecompressSize = 0;
    private static float mDecompressingSize = 0;
    private static readonly object mCountLock = new object();
    /// <summary>
    /// Expected bytes shown in MB with one decimal; e.g. 15728640 gives "15.0".
    /// </summary>
    public static string AllLoadSzie
    {
        get
        {
            double size = mAllLoadSize;
            size /= RMSGlobal.ONE_MEGABYTES_TO_BYTES;
            return string.Format("{0:F1}", size);
        }
    }
    public static string LoadingSize
    {
        get
        {
            double size = mLoadingSize;
            size /= RMSGlobal.ONE_MEGABYTES_TO_BYTES;
            return string.Format("{0:F1}",size);
        }
    }
    public static float AllDecompressSize
    {
        get
        {
            return mAllDecompressSize;
        }
    }
    public static float DecompressingSize
    {
        get
        {
            return mDecompressingSize;
        }
    }
    /// <summary>
    /// Called once per finished download from a callback thread. With three downloads, mLoadCount
    /// goes 3→2→1→0 and mAllDecompressSize goes 1→2→3. The game state switches to Decompress on the
    /// third.
    /// </summary>
    public static void ChangeToDeCompress()
    {
        lock (mCountLock)
        {
            mLoadCount--;
            mAllDecompressSize ++;
            if (mLoadCount == 0)
            {
                 Main.state = EGameState.Decompress;
            }
        }
    } 
    /// <summary>
    /// Received bytes divided by expected bytes; e.g. 5242880 of 10485760 gives 0.5. It returns 0
    /// before the first IsEnd poll or when no size was added.
    /// </summary>
    public static float LoadProgress
    {
        get
        {
            if (!mIsAddEnd)
            {
                return 0;
            }
            double load = mLoadingSize;
            double all = mAllLoadSize;
            if(all == 0)
            {
                return 0;
            }
            return (float)(load/all);
        }
    }
    /// <summary>
    /// Files decompressed divided by files downloaded so far; e.g. 2 of 4 gives 0.5. The
    /// denominator grows as downloads finish.
    /// </summary>
    public static float DecompressProgress
    {
        get
        {
            float load = mDecompressingSize;
            float all = mAllDecompressSize;
            if(all == 0)
            {
                return 0;
            }

            return load / all;
        }
    }
    /// <summary>
    /// Callers add each file's expected size so LoadProgress has a total; this sum is not locked.
    /// </summary>
    public void AddLoadSize(long size)
    {
        mAllLoadSize += size; 
    }
    /// <summary>
    /// Polled until it returns true, and each read has side effects. An empty list resets all
    /// counters and reports done. A recorded error runs LoadError and reports done. Otherwise the
    /// first request in LoadEnd starts decompressing if none is already running.
    /// </summary>
    public bool IsEnd
    {
        get
        {
            if (!mIsAddEnd)
            {
                mIsAddEnd = true;
            }
            if (mRequestList.Count == 0)
            {
               ClearAll();
               return true;
            }
            if (mIsLoadError)
            {
                LoadError();
                return true;
            }
            if (!mIsDeCompress)
            {
                for (int i = 0; i < mRequestList.Count; i++)
                {
                    if (mRequestList[i].mNowtype == ERequestType.LoadEnd)
                    {
                        mIsDeCompress = true;
                        mCoroutine = CoroutineMgr.StartCoroutineEx(mRequestList[i].DeCompress());
                        break;
                    }
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Reached from RequestState.Clear(true) at the end of DeCompress, and counts one file as
    /// decompressed.
    /// </summary>
    public void Remove(RequestState info)
    {
        mIsDeCompress = false;
        mRequestList.Remove(info);
        mDecompressingSize ++;
    }
    /// <summary>
    /// Always clears index 0 of the list, max times. Clear(false) aborts any request still in
    /// flight and closes its streams. The file and byte counters then return to zero.
    /// </summary>
    public static void ClearAll()
    {
        int max = mRequestList.Count;
        for (int i = max; i > 0;i--)
        {
            mRequestList[0].Clear(false);
            mRequestList.RemoveAt(0);
        }
        mLoadCount = 0;
        mAllLoadSize = 0;
        mLoadingSize = 0;
        mAllDecompressSize = 0;
        mDecompressingSize = 0;
    }
    /// <summary>
    /// Builds the request state and starts an async GET. For https it sets the process-wide
    /// certificate callback and uses HTTP/1.0. The count is raised before the request starts, so a
    /// fast finish cannot bring it to zero early. The state joins the list before the callback can
    /// run.
    /// </summary>
    public void WebRequestLoad(ELoadFromType usetype ,string filename, string assetname, Action<ELoadFromType, string, bool, bool> callback)
    {
        D.log("Add Loading : " + assetname);
        RequestState info = new RequestState(usetype,filename, assetname, callback);
        if (info.mLoadPath.StartsWith("https", StringComparison.OrdinalIgnoreCase))
        {
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
            info.mRequest = WebRequest.Create(info.mLoadPath) as HttpWebRequest;
            info.mRequest.ProtocolVersion = HttpVersion.Version10;
        }
        else
        {
            info.mRequest = WebRequest.Create(info.mLoadPath) as HttpWebRequest;
        }
        lock (mCountLock)
        {
            mLoadCount ++;
        }
        mRequestList.Add(info);
        info.mRequest.BeginGetResponse(new AsyncCallback(RespCallback), info);
    }

    /// <summary>
    /// Accepts a server certificate only when validation reported no policy errors.
    /// </summary>
    private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors errors)
    {
        return errors == System.Net.Security.SslPolicyErrors.None;
    }
    /// <summary>
    /// Runs on a thread-pool thread. Any failure is stored in mIsLoadError and mErrorMsg, and the
    /// next IsEnd poll handles it.
    /// </summary>
    private void RespCallback(IAsyncResult asynchronousResult)
    {
        try
        {
            RequestState requestState = (RequestState)asynchronousResult.AsyncState;
            requestState.StartLoad();
            requestState.mResponse = requestState.mRequest.EndGetResponse(asynchronousResult);
            requestState.mResponseStream = requestState.mResponse.GetResponseStream();
            requestState.mResponseStream.BeginRead(requestState.mBufferRead, 0, BUFFER_SIZE, new AsyncCallback(ReadCallBack), requestState);
        }
        catch (Exception e)
        {
            mIsLoadError = true;
            mErrorMsg = e.ToString();
        }
    }
    /// <summary>
    /// Each non-empty read writes its chunk and schedules the next read, so reads of one request
    /// never overlap. The save file is created on the first chunk, and a 0-byte read ends the
    /// download.
    /// </summary>
    private void ReadCallBack(IAsyncResult asyncResult)
    {
        try
        {
            RequestState requestState = (RequestState)asyncResult.AsyncState;
            int read = requestState.mResponseStream.EndRead(asyncResult);
            if (read > 0)
            {
                if (requestState.mSaveStream == null)
                {
                    requestState.mSaveStream = new FileStream(requestState.mSavePath, FileMode.Create);
                }
                Interlocked.Add(ref mLoadingSize, read);
                requestState.mSaveStream.Write(requestState.mBufferRead, 0, read);
                requestState.mResponseStream.BeginRead(requestState.mBufferRead, 0, BUFFER_SIZE, new AsyncCallback(ReadCallBack), requestState);
            }
            else
            {
                requestState.EndLoad();
            }
        }
        catch (Exception e)
        {
            mIsLoadError = true;
            mErrorMsg = e.ToString();
        }
    }
    /// <summary>
    /// Drops all requests, sets the version state to LoadDataError, stops any running decompression
    /// coroutine and logs the stored message.
    /// </summary>
    private void LoadError()
    {
        ClearAll();
        RMS.VersionState = EVersionState.LoadDataError;
        if(mCoroutine != null)
        {
            mCoroutine.Stop();
        }
        D.error(mErrorMsg);
    }
    /// <summary>
    /// Only the pending-download count is reset here; the other static counters keep their values
    /// until ClearAll.
    /// </summary>
    protected override void Init()
    {
        mLoadCount = 0;
    }
    protected override void OnDestroyInst()
    {

    }
}
