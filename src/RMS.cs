#define DEBUG_LEVEL_ERROR //only log error

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;
using System.IO;


///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
public class RMS
{
	/// <summary>
	/// All loads and locks in this class go through this one instance, which RD also exposes.
	/// </summary>
	private static RMSData mRMSData = new RMSData ();
	/// <summary>
	/// Counts loads started by LoadAsyncResource or CheckAsyncLoad; once it reaches
	/// MaxAsyncLoadCount (10), further names are queued in asyncWaitingLoad.
	/// </summary>
	private static int asyncLoadCount = 0;
	private static int MaxAsyncLoadCount = 10;

	/// <summary>
	/// Entry 0 is always the next one started, so queued names start in the order they were added.
	/// </summary>
	private static List<AsyncInfo> asyncWaitingLoad = new List<AsyncInfo> ();

	/// <summary>
	/// Keeps each queued name with the callback it was requested with, so that callback still fires
	/// when the load starts later.
	/// </summary>
	private class AsyncInfo{
		public string name;
		public EndAsyncEvent endAsyncEvent;

		public AsyncInfo(string asyncName, EndAsyncEvent asyncEndAsyncEvent){
			name = asyncName;
			endAsyncEvent = asyncEndAsyncEvent;
		}
	}

	/// <summary>
	/// While LoadProgress is 0 the checking text is shown; otherwise the MB sizes are filled in,
	/// e.g. LoadingSize 3 and AllLoadSzie 12 give "(3/12MB)".
	/// </summary>
	public static string loadText{ get{ return RMSWebLoad.LoadProgress != 0 ? string.Format("下載資源中({0}/{1}MB)...", RMSWebLoad.LoadingSize, RMSWebLoad.AllLoadSzie) : "檢查資源中..." ; } }
	public static string decompressText{ get{ return string.Format("解壓縮中({0}/{1})...", RMSWebLoad.DecompressingSize, RMSWebLoad.AllDecompressSize); } }
	/// <summary>
	/// Reports 0 until RMSData holds a scene load operation.
	/// </summary>
	public static float loadSceneProgress{ get{ return mRMSData.loadSceneAsyncOperation != null ? mRMSData.loadSceneAsyncOperation.progress : 0; } }
	public static float DownLoadProgress{ get{ return RMSWebLoad.LoadProgress; } }
	public static float DecompressProgress{ get{ return RMSWebLoad.DecompressProgress ; } }

	public static RMSData RD{get{return mRMSData;}}

	/// <summary>
	/// A caller that finds loadStarted already set skips straight to polling loadFinished once per
	/// frame, so later callers wait for the same load.
	/// </summary>
	public static IEnumerator StartLoad(){
		if (mRMSData.loadStarted == false) {
			yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadAllAssets()).coroutine;
		}
		while (mRMSData.loadFinished == false) {
			yield return null;
		}
	}

	/// <summary>
	/// Fire-and-forget overload: it allocates its own holder, so the result reaches the caller only
	/// through endCallback.
	/// </summary>
	public static void LoadEx<T>(string name, EndEvent endCallback)
	{
		RMSUnityObject resource = new RMSUnityObject();
		CoroutineMgr.StartCoroutineEx(LoadEx<T>(name, resource, endCallback));
	}

	/// <summary>
	/// Coroutine overload with no callback: the caller passes the holder and reads resource.data
	/// after yielding on this.
	/// </summary>
	public static IEnumerator LoadEx<T>(string name, RMSUnityObject resource)
	{
		yield return CoroutineMgr.StartCoroutineEx(LoadEx<T>(name, resource, null)).coroutine;
	}

	/// <summary>
	/// data is cleared first so a stale value is never reported; on a miss a warning is logged and
	/// endCallback still runs, with null.
	/// </summary>
	private static IEnumerator LoadEx<T>(string name, RMSUnityObject resource, EndEvent endCallback)
	{
		D.log(string.Format("RMS.LoadEx <{0}> {1}", typeof(T).ToString(), name));

		resource.data = null;

		yield return CoroutineMgr.StartCoroutineEx(StartLoad()).coroutine;

		yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadResource<T>(name, resource)).coroutine;

		if (resource.data == null)
		{
			D.warn(string.Format("RMS.LoadEx({0}) Error : Resource Not Found", name));
		}

		if (endCallback != null)
		{
			endCallback(resource.data);
		}
	}

	/// <summary>
	/// Names are handled in the given order: below the cap, the LoadAsync coroutine is awaited and
	/// then the counter is raised; at the cap, the name is queued with the same callback.
	/// CheckAsyncLoad is passed as the completion hook so each finished load frees a slot.
	/// </summary>
	public static IEnumerator LoadAsyncResource(EndAsyncEvent endAsyncEvent, params string[] name)
	{
		yield return CoroutineMgr.StartCoroutineEx(StartLoad()).coroutine;
		string loadName = string.Empty;
		for (int i = 0; i < name.Length; ++i)
		{
			loadName = name[i];
			if (asyncLoadCount < MaxAsyncLoadCount)
			{
				yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadAsync(loadName, endAsyncEvent, CheckAsyncLoad)).coroutine;
				++asyncLoadCount;
			}
			else
			{
				asyncWaitingLoad.Add(new AsyncInfo(loadName, endAsyncEvent));
			}
		}
	}

	/// <summary>
	/// Runs as the completion hook of every LoadAsync started here; with an empty queue it only
	/// lowers the counter.
	/// </summary>
	private static void CheckAsyncLoad()
	{
		--asyncLoadCount;

		if (asyncWaitingLoad.Count == 0)
		{
			return;
		}

		// Only one waiting entry is started per finished load and the count is raised again here,
		// so the freed slot passes to the queued load; CheckAsyncLoad is chained as its callback so
		// the queue keeps draining in order.
		++asyncLoadCount;
		CoroutineMgr.StartCoroutineEx(mRMSData.LoadAsync(asyncWaitingLoad[0].name, asyncWaitingLoad[0].endAsyncEvent, CheckAsyncLoad));

		// The entry is removed only after its name and callback were read from index 0.
		asyncWaitingLoad.RemoveAt(0);
	}

	/// <summary>
	/// Locks are forwarded by asset name to RMSData; DelRMSLock calls UnLock for the same name.
	/// </summary>
	public static void AddRMSLock(string assetsName)
	{
		mRMSData.Lock(assetsName);
	}

	public static void DelRMSLock(string assetsName)
	{
		mRMSData.UnLock(assetsName);
	}

	/// <summary>
	/// The load outcomes callers test VersionState against: SUCCESS is the state with no error.
	/// </summary>
	public static class States
	{
		/// <summary>
		/// Compare VersionState with this to test for the no-error state.
		/// </summary>
		public const EVersionState SUCCESS = EVersionState.Normal;
	}

	/// <summary>
	/// Starts Normal; GameVersionError sets it, and the public setter lets other code set it too.
	/// </summary>
	private static EVersionState versionState = EVersionState.Normal;

	public static EVersionState VersionState
	{
		get
		{
			return versionState;
		}

		set
		{
			versionState = value;
		}
	}

	private static string dataVersion = string.Empty;

	public static string DataVersion
	{
		get
		{
			return dataVersion;
		}

		set
		{
			dataVersion = value;
		}
	}

	/// <summary>
	/// Opens GAME_LOADPATH only when it is non-empty, then quits in either case; the unused
	/// parameters match the message box button handler signature.
	/// </summary>
	public static void DownloadGame(GameObject Obj, int tagIndex)
	{
		string url = GConst.GAME_LOADPATH;
		if (string.IsNullOrEmpty(url) == false)
		{
			Application.OpenURL(url);
		}

		Application.Quit();
	}

	/// <summary>
	/// Unlike CloseGame, this reruns Main.GameInitialization instead of quitting.
	/// </summary>
	public static void ReLoadGame(GameObject Obj, int tagIndex)
	{
		Main.GameInitialization();
	}

	public static void CloseGame()
	{
		CloseGame(null, 0);
	}

	public static void CloseGame(GameObject Obj, int tagIndex)
	{
		Application.Quit();
	}

	/// <summary>
	/// Each error dialog has one button and hides the close button, so the user's only choice is
	/// the handler passed in: CloseGame, DownloadGame, ReLoadGame or Logout.
	/// </summary>
	public static void NetworkError()
	{
		Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.MESSAGETITLE, "目前偵測不到網路，請連接網路後再重試", null, 0, CloseGame, 0, GText.TEXT_CONFIRM, TextAnchor.MiddleCenter);
		Singleton<GMessage>.Inst.InquiryUICloseBtnHide();
	}

	public static void GameVersionError()
	{
		// This is the only error dialog here that records its failure in VersionState.
		VersionState = EVersionState.GameVersionError;

		Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.MESSAGETITLE, "遊戲版本不符，請重新下載", null, 0, DownloadGame, 0, "確定", TextAnchor.MiddleCenter);
		Singleton<GMessage>.Inst.InquiryUICloseBtnHide();
	}

	public static void DataVersionError()
	{
		Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.MESSAGETITLE, "遊戲資源更新，需重新下載，請重新啟動遊戲，謝謝", null, 0, CloseGame, 0, "確定", TextAnchor.MiddleCenter);
		Singleton<GMessage>.Inst.InquiryUICloseBtnHide();
	}

	public static void LoadDataError()
	{
		Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.MESSAGETITLE, "資源下載失敗，請重新啟動遊戲，謝謝", null, 0, CloseGame, 0, "確定", TextAnchor.MiddleCenter);
		Singleton<GMessage>.Inst.InquiryUICloseBtnHide();
	}

	public static void SaveDataError()
	{
		Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.MESSAGETITLE, "容量不足，煩請整理手持裝置的容量後，再重新下載資源，謝謝", null, 0, CloseGame, 0, "確定", TextAnchor.MiddleCenter);
		Singleton<GMessage>.Inst.InquiryUICloseBtnHide();
	}

	public static void LoadCheckError()
	{
		Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.MESSAGETITLE, "您的資源載入發生錯誤，請重新啟動遊戲，謝謝", null, 0, ReLoadGame, 0, "確定", TextAnchor.MiddleCenter);
		Singleton<GMessage>.Inst.InquiryUICloseBtnHide();
	}

	public static void FTPCheckError()
	{
		Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.MESSAGETITLE, "FTP連接失敗，請確認網路狀況後，重新啟動遊戲，謝謝", null, 0, ReLoadGame, 0, "確定", TextAnchor.MiddleCenter);
		Singleton<GMessage>.Inst.InquiryUICloseBtnHide();
	}

	public static void ServerError(string msg)
	{
		// Loading state is cleared before the dialog; its button logs out.
		Singleton<LoadingSys>.Inst.Clear();
		Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn( "連線錯誤", msg, null, 0, Singleton<SettingSys>.Inst.Logout, 0, GText.TEXT_CONFIRM, TextAnchor.MiddleCenter);
		Singleton<GMessage>.Inst.InquiryUICloseBtnHide();
	}

	/// <summary>
	/// The URL is "{path}{name}.txt" when isShare is true, else "{path}Data/{name}.dat", plus
	/// Time.time as a query string, e.g. "item" at time 12.5 gives "...Data/item.dat?12.5". On
	/// error rb.data is set to null, so callers test it for null, and the WWW is disposed either
	/// way.
	/// </summary>
	public static IEnumerator LoadData(string name, RMSBytes rb, bool isShare = false)
	{
		string urlPath = RMSGlobal.GetRMSPath();
        if (isShare)
        {
            urlPath = string.Format(mLoadSharePath, urlPath, name, Time.time.ToString());
        }
        else
        {
            urlPath = string.Format(mLoadPath, urlPath, name, Time.time.ToString());
        }

		WWW www = new WWW(urlPath);

		yield return www;

		if (string.IsNullOrEmpty(www.error))
		{
			rb.data = www.bytes;
		}
		else
		{
			rb.data = null;
			D.warn(string.Format("LoadDataError : {0}", name));
		}

		www.Dispose();
		www = null;
	}
    /// <summary>
    /// Format strings for LoadData: {0} base path, {1} name, {2} time query.
    /// </summary>
    private static string mLoadSharePath = "{0}{1}.txt?{2}";
    private static string mLoadPath = "{0}Data/{1}.dat?{2}";

    /// <summary>
    /// Waits for Unity to unload unused assets, then one more frame.
    /// </summary>
    public static IEnumerator ClearUnUseData()
	{
		yield return Resources.UnloadUnusedAssets();
		yield return null;
	}
}
///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
public class RMSUnityObject
{
	public UnityEngine.Object data{ get; set; }

	/// <summary>
	/// Only drops the reference; the Unity object itself is not destroyed here.
	/// </summary>
	public void DelObj()
	{
		if (data == null)
			return;

		data = null;
	}
}
///////////////////////////////////////////////////////////////////////////////
public class RMSSystemObject
{
	public System.Object data{ get; set; }
}
///////////////////////////////////////////////////////////////////////////////
public class RMSBytes
{
	public byte[] data { get; set; }

	public void Clear()
	{
		data = null;
	}
}
///////////////////////////////////////////////////////////////////////////////
[Serializable]
public class AssetsInfo
{
	public AssetsInfo(string name, string respath, string assetName,
		long crc, long size = 0)
	{
		Name = name;
		Path = respath;
		AssetName = assetName;
		CRC = crc;
		Size = size;
	}

	public string Name{ get; set; }
	public string Path{ get; set; }
	public string AssetName{ get; set; }
	public long CRC { get; set; }
	public long Size { get; set; }
}
///////////////////////////////////////////////////////////////////////////////
[Serializable]
public class AssetInfoList
{
	public string Version = string.Empty;
	public Dictionary<string, AssetsInfo> Infos = new Dictionary<string, AssetsInfo>();

	/// <summary>
	/// The first entry for a key is kept: duplicates are logged and ignored, and an exception such
	/// as a null key is caught and logged.
	/// </summary>
	public void AddAssetsInfo(string key, AssetsInfo data)
	{
		try
		{
			if (Infos.ContainsKey(key) == false)
			{
				Infos.Add(key, data);
			}
			else
			{
				Debug.LogWarning("Repeat to add : " + key);
			}
		}
		catch
		{
			Debug.LogError("Add Data Error : " + key);
		}
	}

	/// <summary>
	/// Reads the whole file as text and deserializes it as JSON; a missing file makes StreamReader
	/// throw.
	/// </summary>
	public static AssetInfoList Load(string filePath)
	{
		using (System.IO.StreamReader sr = new System.IO.StreamReader(filePath))
		{
			return JsonConvert.DeserializeObject<AssetInfoList>(sr.ReadToEnd());
		}
	}

	/// <summary>
	/// Creates the directory if needed and writes indented JSON to "{dir}/{name}.txt", replacing
	/// any existing file; with isCrypt the text is passed through RMSGlobal.DEScrypt before
	/// writing.
	/// </summary>
	public void Save(string directoryPath, string fileName, bool isCrypt = false)
	{
		if (System.IO.Directory.Exists(directoryPath) == false)
		{
			System.IO.Directory.CreateDirectory(directoryPath);
		}

		string filePath = string.Format("{0}/{1}.txt", directoryPath, fileName);

		using (System.IO.StreamWriter sw = new System.IO.StreamWriter(filePath))
		{
			string data = JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);

			if (isCrypt)
			{
				data = RMSGlobal.DEScrypt(data);
			}

			sw.Write(data);
		}
	}
}
///////////////////////////////////////////////////////////////////////////////
[Serializable]
public class UsingAssetsInfo
{
	/// <summary>
	/// Pairs a loaded AssetBundle with its load state.
	/// </summary>
	public ELoadState State;
	public AssetBundle Asset;
}
///////////////////////////////////////////////////////////////////////////////
[Serializable]
public class UsingWWWInfo
{
	public ELoadState State;
	public WWW www;
}
///////////////////////////////////////////////////////////////////////////////
[Serializable]
public class GetData
{
	/// <summary>
	/// Holds an asset name together with a use count.
	/// </summary>
	public GetData(int num, string name)
	{
		UseCount= num;
		AssetName = name;
	}

	public int UseCount { get; set;}
	public string AssetName { get; set;}
}
//////////////////////////////////////
public class TempData
{
	public string MainName;
	public string AstName;
	public EndEvent TempEvent;
	/// <summary>
	/// Holds a main name, an asset name and the EndEvent callback to fire for them.
	/// </summary>
	public TempData(string mName, string aName, EndEvent eEvent)
	{
		MainName = mName;
		AstName = aName;
		TempEvent = eEvent;
	}
}
