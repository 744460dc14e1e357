/*
 * Tracks which asset bundles the device already holds, downloads the changed ones in stages, and
 * loads assets out of bundles on demand. LoadAllAssets runs the patch data stage and then the
 * resource list stage. Each stage fetches a server list, compares every entry's CRC with a list
 * saved on disk, queues downloads through RMSWebLoad, waits for them, and saves the updated local
 * list. Either stage can hand over to LoadFromBasePackage for a full base download. Errors pass
 * between stages only through RMS.VersionState. Afterwards assetInfoList maps asset names to
 * bundles, and LoadAsync and LoadResource share per-bundle state and waiter counts, so overlapping
 * requests fetch a bundle once and it is unloaded when its last request ends, unless locked.
 */
#define DEBUG_LEVEL_ERROR
#define DEBUG_LEVEL_WARN

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// C#
/// RMS Data Mgr
/// </summary>
[Serializable]
public class RMSData
{
    /// <summary>
    /// Loading Scene Progress
    /// </summary>
    public AsyncOperation loadSceneAsyncOperation;
    /// <summary>
    /// Total File Count
    /// </summary>
    public float totalFile = -1;
    /// <summary>
    /// Current File Count
    /// </summary>
    public float downloadFile;
    /// <summary>
    /// Set by LoadAllAssets when a run begins and when it ends; ClearLoad resets both. Started but
    /// not finished means a run is in progress.
    /// </summary>
    private bool mLoadStarted = false;
    private bool mLoadFinished = false;
    /// <summary>
    /// Bundle names exempt from the unload at the end of a load; keys are bundle names, not asset
    /// names.
    /// </summary>
    private HashSet<string> mLockAssetsList = new HashSet<string>();
    /// <summary>
    /// WWW handles per bundle name, disposed and removed by UnloadAssets.
    /// </summary>
    private Dictionary<string, UsingWWWInfo> mUsingWWWList = new Dictionary<string, UsingWWWInfo>();
    /// <summary>
    /// Per bundle name, the load state plus the AssetBundle once fetched. Removing an entry makes
    /// the next request download the bundle again.
    /// </summary>
    private Dictionary<string, UsingAssetsInfo> mUsingAssetsList = new Dictionary<string, UsingAssetsInfo>();
    /// <summary>
    /// Per bundle name, how many LoadAsync or LoadResource calls are between start and finish; the
    /// bundle is unloaded when this reaches zero.
    /// </summary>
    private Dictionary<string, int> mWaitingAssetsList = new Dictionary<string, int>();
    /// <summary>
    /// Asset Information
    /// </summary>
    public AssetInfoList assetInfoList = new AssetInfoList();
    /// <summary>
    /// Entries the device already holds, read from the saved list of the current stage and updated
    /// by WebRequestLoadEnd as files arrive; each stage reloads or resets it.
    /// </summary>
    public AssetInfoList aLocalResourceList;

    public bool loadStarted
    {
        get { return this.mLoadStarted; }
    }

    public bool loadFinished
    {
        get { return this.mLoadFinished; }
    }

    public float totalProgress
    {
        // totalFile starts at -1 and is 0 when nothing needs downloading, and both give 0 rather
        // than a division. Example: totalFile 4 and downloadFile 1 give 0.25.
        get { return this.totalFile > 0 ? this.downloadFile / this.totalFile : 0.0f; }
    }

    /// <summary>
    /// Resets only the flags; lists and progress stay. If it is called while a run is in progress,
    /// the next LoadAllAssets starts a second run instead of waiting.
    /// </summary>
    public void ClearLoad()
    {
        this.mLoadStarted = false;
        this.mLoadFinished = false;
    }

    /// <summary>
    /// Get the path according to your own delimiter
    /// </summary>
    /// <param name="path">Full path with chkstr</param>
    /// <param name="chkstr">Parsed text symbol</param>
    /// <param name="kind">
    /// 0 = include chkstr to the rear 
    /// -1 = except chkstr from the back end
    /// 1 = exclude chkstr forward
    /// </param>
    public static string GetSubString(string path, string chkstr, int kind)
    {
        // LastIndexOf finds the final occurrence, so with "/" the split is at the last separator.
        // Example for "a/b/c.png": kind -1 gives "a/b", 0 gives "/c.png", 1 gives "c.png". An
        // occurrence at index 0 counts as absent, and kind is a character offset, so a value
        // reaching past the end makes Substring throw.
        int index = path.LastIndexOf(chkstr);

        // exclude chkstr rear
        if (kind < 0)
        {
            // If there is not chkstr in the path, return empty
            if (index <= 0) return string.Empty;

            // Returns a path excluding chkstr
            return path.Substring(0, index);
        }
        else
        {
            // If there is not chkstr in the path, use the whole path
            if (index <= 0) return path;

            // Returns the rear of the path, starting kind characters after chkstr
            return path.Substring(index + kind);
        }
    }

    /// <summary>
    /// RMS Information Add
    /// </summary>
    /// <param name="key">Key Data</param>
    /// <param name="data">Unit data structure</param>
    public void AddData(string key, AssetsInfo data)
    {
        // A duplicate key keeps the first entry and only logs a warning. Any exception, such as a
        // null key rejected by the dictionary, is logged as an error instead of thrown.
        try
        {
            if (!this.assetInfoList.Infos.ContainsKey(key))
            {
                this.assetInfoList.Infos.Add(key, data);
            }
            else
            {
                D.warn("Repeat to add : " + key);
            }
        }
        catch
        {
            D.error("Add Data Error : " + key);
        }

    }

    public void SetDataCRC(string key, long CRC)
    {
        // Unknown keys are ignored without a log.
        if (assetInfoList.Infos.ContainsKey(key))
        {
            assetInfoList.Infos[key].CRC = CRC;
        }
    }

    /// <summary>
    /// All Assets Load
    /// </summary>
    /// <returns></returns>
    public IEnumerator LoadAllAssets()
    {
        // A second caller during a run waits for the first run to finish and returns without
        // loading again; after a finished run, a new call reloads everything.
        if (this.mLoadStarted && !this.mLoadFinished)
        {
            while (this.loadFinished == false)
                yield return null;
            yield break;
        }

        // Empties the list from an earlier run; each stage then replaces the object with the list
        // it fetches.
        this.assetInfoList.Infos.Clear();

        this.mLoadStarted = true;

        // Yielding the nested coroutine means the resource list stage begins only after the patch
        // stage finishes, including any base package stage it hands over to.
        yield return CoroutineMgr.StartCoroutineEx(LoadFromPatchData()).coroutine;

        // This stage skips itself on LoadDataError or SaveDataError, but it still runs after a
        // LoadCheckError from the patch stage.
        yield return CoroutineMgr.StartCoroutineEx(LoadFromAssetsBundle()).coroutine;

        // Error handlers run only here, after both stages, driven by the state the stages left in
        // RMS.VersionState.
        if (RMS.VersionState == EVersionState.LoadDataError)
            RMS.LoadDataError();

        if (RMS.VersionState == EVersionState.LoadCheckError)
            RMS.LoadCheckError();

        if (RMS.VersionState == EVersionState.SaveDataError)
            RMS.SaveDataError();

        Singleton<CompressManager>.DestroyInst();

        // Set last, so waiting callers resume only after the handlers and cleanup.
        this.mLoadFinished = true;
    }

    /// <summary>
    /// AssetBundle List Load(Server First Start)
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadFromAssetsBundle()
    {
        // A state set before this run, or by the patch stage, stops this stage before any network
        // use.
        if (RMS.VersionState == EVersionState.LoadDataError || RMS.VersionState == EVersionState.SaveDataError)
            yield break;

        // get ResourceList
        WWW www = new WWW(RMSGlobal.GetServerUrl("ResourceList.txt"));

        yield return www;

		// Cleared before parsing, so a failed request leaves null and is caught by the check
		// below.
		this.assetInfoList = null;

		if(string.IsNullOrEmpty(www.error))
		{
            // The resource list text goes through RMSGlobal.DESdecrypt before parsing, while the
            // patch and base package lists are parsed as plain JSON.
            this.assetInfoList = Newtonsoft.Json.JsonConvert.DeserializeObject<AssetInfoList>(RMSGlobal.DESdecrypt(www.text));
        }

        www.Dispose();
        www = null;

        // Null when no saved list can be read; then no entry matches a local CRC, so every bundle
        // counts as changed.
        this.aLocalResourceList = null;
		
        string loadpath = "ResourceList.txt";

        if (RMSGlobal.ChkSaveDataHaveAB(loadpath))
        {
            www = new WWW(RMSGlobal.GetSaveDataUrl(loadpath));

            yield return www;

            if(string.IsNullOrEmpty(www.error))
			{
                this.aLocalResourceList = Newtonsoft.Json.JsonConvert.DeserializeObject<AssetInfoList>(RMSGlobal.DESdecrypt(www.text));
            }

            www.Dispose();
            www = null;
        }
		
        // A missing or empty server list marks LoadCheckError and ends the stage without
        // downloading or saving.
        if (this.assetInfoList == null || this.assetInfoList.Infos.Count == 0)
        {
            D.log("Load RMSData Error");
            RMS.VersionState = EVersionState.LoadCheckError;
            yield break;
        }

        bool needLoad = false;
        string aAssetName = string.Empty;
        // Two passes follow over the same keys. The first counts distinct bundle names that need a
        // download, skipping keys whose CRC equals the saved one; the second queues those
        // downloads. Example: keys a and b in bundle X, both changed, and c in bundle Y,
        // unchanged, count as 1.
        HashSet<string> aDownloadedAssets = new HashSet<string>();

        // Download Files Count
        foreach (string aFileName in assetInfoList.Infos.Keys)
        {
            aAssetName = assetInfoList.Infos[aFileName].AssetName;

            if (aDownloadedAssets.Contains(aAssetName))
                continue;

            if (aLocalResourceList != null)
            {
                // local Resource have 
                if (aLocalResourceList.Infos.ContainsKey(aFileName))
                {
                    if (assetInfoList.Infos[aFileName].CRC.Equals(aLocalResourceList.Infos[aFileName].CRC))
                        continue;
                }
            }

            // Reached only for a changed or unsaved key whose bundle is not yet counted.
            aDownloadedAssets.Add(aAssetName);
        }

        // With 60 or more changed bundles, the whole base package is fetched instead, and that
        // stage saves ResourceList.
        if(aDownloadedAssets.Count >= 60)
        {
            yield return CoroutineMgr.StartCoroutineEx(LoadFromBasePackage(true)).coroutine;
            yield break;
        }

        // The denominator of totalProgress is the bundle count, not the key count, so in the
        // example above progress runs over one download.
        this.totalFile = aDownloadedAssets.Count;
        this.downloadFile = 0;

        // Process for Download
        aDownloadedAssets.Clear();
        foreach (string aFileName in assetInfoList.Infos.Keys)
        {
            // Each key starts as a download; it is cleared when its bundle was already requested
            // earlier in this pass.
            needLoad = true;

            aAssetName = assetInfoList.Infos[aFileName].AssetName;

            if (aDownloadedAssets.Contains(aAssetName))
                needLoad = false;

            if (aLocalResourceList != null)
            {
                // local Resource have 
                if (aLocalResourceList.Infos.ContainsKey(aFileName))
                {
                    if (assetInfoList.Infos[aFileName].CRC.Equals(aLocalResourceList.Infos[aFileName].CRC))
                    {
                        // An unchanged key is copied into the local list as it stands on the
                        // server, so it is kept when the list is saved. Keys that have vanished
                        // from the server list are not removed from the local list.
                        this.WebRequestLoadEnd(ELoadFromType.Assets, aFileName, true);
                        continue;
                    }
                }
            }

            // if file is New
            if (needLoad)
            {
                D.log("NowDownLoad AssetBundle : " + aAssetName);

                // Recording the bundle first means later keys of the same bundle take the else
                // branch and are registered without a second request.
                aDownloadedAssets.Add(aAssetName);
                Main.state = EGameState.LoadAssets;    // Loading!!

                // Download Size
                Singleton<RMSWebLoad>.Inst.AddLoadSize(assetInfoList.Infos[aFileName].Size);

                // WebRequestLoadEnd is the completion callback: a successful download adds the key
                // to the local list, and a failed one leaves it out, so the next run sees it as
                // changed again.
                Singleton<RMSWebLoad>.Inst.WebRequestLoad(ELoadFromType.Assets, aFileName, aAssetName, WebRequestLoadEnd);

                // Yields a frame after each queued request, so requests are issued one per frame.
                yield return null;
            }
            else
            {
                // A key sharing a bundle already requested is registered right away, before that
                // download has finished.
                this.WebRequestLoadEnd(ELoadFromType.Assets, aFileName, true);
            }
        }

        // Waits for every queued request, so the list saved next reflects completed downloads.
        while (Singleton<RMSWebLoad>.Inst.IsEnd == false)
        {
            yield return null;
        }

        // The saved list takes the server list's version.
        aLocalResourceList.Version = assetInfoList.Version;

        // Written encrypted, matching how it is read at the start of this stage.
        this.SaveResourceList("ResourceList", Newtonsoft.Json.JsonConvert.SerializeObject(aLocalResourceList, Newtonsoft.Json.Formatting.Indented), true);

        // Frees assets no longer referenced after the downloads, then forces a managed collection.
        yield return Resources.UnloadUnusedAssets();

        GC.Collect();
    }

    /// <summary>
    /// AssetBundle List Load(Server Next Start)
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadFromPatchData()
    {
        // Same guard as the resource list stage; this stage runs first.
        if (RMS.VersionState == EVersionState.LoadDataError || RMS.VersionState == EVersionState.SaveDataError)
            yield break;

        // The patch list comes from the patch data URL and is compared with the saved
        // BasePackageList, which the base package stage also writes.
        WWW www = new WWW(RMSGlobal.GetPatchDataUrl("PatchDataList.txt"));

        yield return www;

		this.assetInfoList = null;
		
		if(string.IsNullOrEmpty(www.error))
		{
			this.assetInfoList = Newtonsoft.Json.JsonConvert.DeserializeObject<AssetInfoList>(www.text);
        }
		
		www.Dispose();
        www = null;
        
		this.aLocalResourceList = null;

        string loadpath = "BasePackageList.txt";

        if (RMSGlobal.ChkSaveDataHaveAB(loadpath))
        {
            www = new WWW(RMSGlobal.GetSaveDataUrl(loadpath));

            yield return www;

            if(string.IsNullOrEmpty(www.error))
			{
                this.aLocalResourceList = Newtonsoft.Json.JsonConvert.DeserializeObject<AssetInfoList>(www.text);
            }

            www.Dispose();
            www = null;
        }
		
        // Same error handling as the resource list stage; a LoadCheckError here does not stop the
        // next stage.
        if (this.assetInfoList == null || this.assetInfoList.Infos.Count == 0)
        {
            D.log("Load PatchDataList Error");
            RMS.VersionState = EVersionState.LoadCheckError;
            yield break;
        }

        // when BasePackageList is not Exist
        if (this.aLocalResourceList == null || this.aLocalResourceList.Version == string.Empty)
        {
            // Without a saved list or version, the base package stage runs instead, and this stage
            // ends with nothing of its own saved.
            yield return CoroutineMgr.StartCoroutineEx(LoadFromBasePackage()).coroutine;
            yield break;
        }

        bool needLoad = false;
        string aAssetName = string.Empty;
        HashSet<string> aDownloadedAssets = new HashSet<string>();

        // Download Files Count
        foreach (string aFileName in assetInfoList.Infos.Keys)
        {
            aAssetName = assetInfoList.Infos[aFileName].AssetName;

            if (aDownloadedAssets.Contains(aAssetName))
                continue;

            if (aLocalResourceList != null)
            {
                // local Resource have 
                if (aLocalResourceList.Infos.ContainsKey(aFileName))
                {
                    if (assetInfoList.Infos[aFileName].CRC.Equals(aLocalResourceList.Infos[aFileName].CRC))
                        continue;
                }
            }

            aDownloadedAssets.Add(aAssetName);
        }

        // Unlike the resource list stage, no bundle-count limit sends this stage to the base
        // package download.
        this.totalFile = aDownloadedAssets.Count;
        this.downloadFile = 0;

        // Process for Download
        aDownloadedAssets.Clear();
        foreach (string aFileName in assetInfoList.Infos.Keys)
        {
            needLoad = true;

            aAssetName = assetInfoList.Infos[aFileName].AssetName;

            if (aDownloadedAssets.Contains(aAssetName))
                needLoad = false;

            if (aLocalResourceList != null)
            {
                // local Resource have 
                if (aLocalResourceList.Infos.ContainsKey(aFileName))
                {
                    if (assetInfoList.Infos[aFileName].CRC.Equals(aLocalResourceList.Infos[aFileName].CRC))
                    {
                        // PatchData type, so any save triggered through WebRequestLoadEnd writes
                        // BasePackageList.
                        this.WebRequestLoadEnd(ELoadFromType.PatchData, aFileName, true);
                        continue;
                    }
                }
            }

            // if file is New
            if (needLoad)
            {
                D.log("NowDownLoad PatchData : " + aAssetName);

                aDownloadedAssets.Add(aAssetName);
                Main.state = EGameState.LoadAssets;    // Loading!!

                // Download Size
                Singleton<RMSWebLoad>.Inst.AddLoadSize(assetInfoList.Infos[aFileName].Size);
                
                Singleton<RMSWebLoad>.Inst.WebRequestLoad(ELoadFromType.PatchData, aFileName, aAssetName, WebRequestLoadEnd);

                yield return null;
            }
            else
            {
                this.WebRequestLoadEnd(ELoadFromType.PatchData, aFileName, true);
            }
        }

        while (Singleton<RMSWebLoad>.Inst.IsEnd == false)
        {
            yield return null;
        }

        aLocalResourceList.Version = assetInfoList.Version;

        // Saved as plain JSON under BasePackageList, the file this stage reads at its start.
        this.SaveResourceList("BasePackageList", Newtonsoft.Json.JsonConvert.SerializeObject(aLocalResourceList, Newtonsoft.Json.Formatting.Indented), false);

        yield return Resources.UnloadUnusedAssets();

        GC.Collect();
    }

    /// <summary>
    /// AssetBundle List Load(Next Free Version Start)
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadFromBasePackage(bool isResourceList = false)
    {
        // This keeps the list held on entry. That list, not the base package list fetched here, is
        // the one written at the end: to ResourceList when the asset stage called, else to BasePackageList.
        AssetInfoList assetsinfolistsave = assetInfoList;

        // 우선 base package 정보를 다운로드
        WWW www = new WWW(RMSGlobal.GetBasePackageUrl("BasePackageList.txt"));

        // Fetched from the base package URL whichever stage called.
        yield return www;

		this.assetInfoList = null;

		if(string.IsNullOrEmpty(www.error))
		{
			this.assetInfoList = Newtonsoft.Json.JsonConvert.DeserializeObject<AssetInfoList>(www.text);
        }
		
		www.Dispose();
        www = null;

		// Starts as an empty list rather than null, so without a saved file no key matches and
		// every bundle is downloaded.
		this.aLocalResourceList = new AssetInfoList();
        
        string loadpath = "BasePackageList.txt";

        if (RMSGlobal.ChkSaveDataHaveAB(loadpath))
        {
            www = new WWW(RMSGlobal.GetSaveDataUrl(loadpath));

            yield return www;

            if(string.IsNullOrEmpty(www.error))
			{
                // A saved BasePackageList replaces the empty list, so unchanged files are skipped
                // as in the other stages.
                this.aLocalResourceList = Newtonsoft.Json.JsonConvert.DeserializeObject<AssetInfoList>(www.text);
            }
            www.Dispose();
            www = null;
        }
		
		// Same error handling as the other stages.
		if (this.assetInfoList == null || this.assetInfoList.Infos.Count == 0)
        {
            D.log("Load BasePackage List Error");
            RMS.VersionState = EVersionState.LoadCheckError;
            yield break;
        }

        bool needLoad = false;
		string aAssetName = string.Empty;
        HashSet<string> aDownloadedAssets = new HashSet<string>();

        // Download Files Count
        foreach (string aFileName in assetInfoList.Infos.Keys)
        {
            aAssetName = assetInfoList.Infos[aFileName].AssetName;

            if (aDownloadedAssets.Contains(aAssetName))
                continue;

            if (aLocalResourceList != null)
            {
                // local Resource have 
                if (aLocalResourceList.Infos.ContainsKey(aFileName))
                {
                    if (assetInfoList.Infos[aFileName].CRC.Equals(aLocalResourceList.Infos[aFileName].CRC))
                        continue;
                }
            }

            aDownloadedAssets.Add(aAssetName);
        }

        // Progress is counted against the base package list, overwriting the calling stage's
        // counts.
        this.totalFile = aDownloadedAssets.Count;
        this.downloadFile = 0;
		
        // Process for Download
        aDownloadedAssets.Clear();
        foreach (string aFileName in assetInfoList.Infos.Keys)
        {
            needLoad = true;

            aAssetName = assetInfoList.Infos[aFileName].AssetName;

            if (aDownloadedAssets.Contains(aAssetName))
                needLoad = false;
				
            if (aLocalResourceList != null)
            {
                // local Resource have 
                if (aLocalResourceList.Infos.ContainsKey(aFileName))
                {
                    if (assetInfoList.Infos[aFileName].CRC.Equals(aLocalResourceList.Infos[aFileName].CRC))
                    {
                        this.WebRequestLoadEnd(ELoadFromType.BaseData, aFileName, true);
                        continue;
                    }
                }
            }

            // if file is New
            if (needLoad)
            {
                // As in the other stages, recording the bundle here makes its later keys register
                // without a download.
                aDownloadedAssets.Add(aAssetName);

                D.log("NowDownLoad BasePackage : " + aAssetName);
                Main.state = EGameState.LoadAssets;    // Loading!!

                // Download Size
                Singleton<RMSWebLoad>.Inst.AddLoadSize(assetInfoList.Infos[aFileName].Size);

                Singleton<RMSWebLoad>.Inst.WebRequestLoad(ELoadFromType.BaseData, aFileName, aAssetName, WebRequestLoadEnd);

                yield return null;
            }
            else
            {
                this.WebRequestLoadEnd(ELoadFromType.BaseData, aFileName, true);
            }
        }

        while (Singleton<RMSWebLoad>.Inst.IsEnd == false)
        {
            yield return null;
        }
		
        // The saved content is the list captured on entry, without a version update. A resource
        // list is also the one the loads look assets up in again.
        if (isResourceList) this.assetInfoList = assetsinfolistsave;
        // When the patch stage called, assetInfoList stays as the base package list until the
        // resource list stage replaces it.
        this.SaveResourceList(isResourceList ? "ResourceList" : "BasePackageList", Newtonsoft.Json.JsonConvert.SerializeObject(assetsinfolistsave, Newtonsoft.Json.Formatting.Indented), isResourceList);
        
        yield return Resources.UnloadUnusedAssets();
        
        GC.Collect();
    }

    /// <summary>
    /// Load End - success == true => register in the local list, save == true => Save Data
    /// </summary>
    /// <param name="usetype">Load source type</param>
    /// <param name="filename">Loaded file key</param>
    /// <param name="success">Load Success</param>
    /// <param name="save">Save the local list</param>
    private void WebRequestLoadEnd(ELoadFromType usetype, string filename, bool success, bool save = false)
    {
        // A failure changes nothing, so the key stays absent or keeps its old CRC and counts as
        // changed on the next run.
        if (success)
        {
            if(aLocalResourceList == null)
            {
                aLocalResourceList = new AssetInfoList();
            }

            if (!aLocalResourceList.Infos.ContainsKey(filename))
            {
                // Stores the server list's entry for the key, overwriting any older one, so its
                // CRC now matches the server.
                aLocalResourceList.Infos.Add(filename, assetInfoList.Infos[filename]);
            } else
            {
                aLocalResourceList.Infos[filename] = assetInfoList.Infos[filename];
            }

            // Saving here is optional; the stages themselves save once at their end. Base and
            // patch types share the plain BasePackageList, and assets use the encrypted
            // ResourceList.
            if (save)
            {
                if (usetype == ELoadFromType.BaseData || usetype == ELoadFromType.PatchData)
                {
                    this.SaveResourceList("BasePackageList", Newtonsoft.Json.JsonConvert.SerializeObject(aLocalResourceList, Newtonsoft.Json.Formatting.Indented), false);
                }
                else if (usetype == ELoadFromType.Assets)
                {
                    this.SaveResourceList("ResourceList", Newtonsoft.Json.JsonConvert.SerializeObject(aLocalResourceList, Newtonsoft.Json.Formatting.Indented), true);
                }
            }
        }
    }

    /// <summary>
    /// Read the Asset asynchronously.
    /// </summary>
    /// <param name="name">Key Data</param>
    /// <param name="endAsyncEvent">End Async Event</param>
    /// <returns></returns>
    public IEnumerator LoadAsync(string name, EndAsyncEvent endAsyncEvent, Action endload)
    {
        // ForceAssetDB mode skips the waiter counting and unloading below.
        if (RMSGlobal.LoadType == ELoadType.ForceAssetDB)
        {
            yield return null;

            Object resource = null;
            // Looks up the loaded-bundle table by the asset name itself, so an entry under that
            // key must already hold a bundle or the indexer throws.
            AssetBundleRequest request = this.mUsingAssetsList[name].Asset.LoadAssetAsync(name, typeof(Object));
            yield return request;
            resource = request.asset;

            if (endAsyncEvent != null)
                endAsyncEvent(name, resource);

            if (endload != null)
                endload();
        }
        else
        {
            // name must be a key of assetInfoList, else the indexer throws; the bundle name found
            // here keys all per-bundle tables.
            string aAssetsName = this.assetInfoList.Infos[name].AssetName;
            if (!this.mWaitingAssetsList.ContainsKey(aAssetsName)) this.mWaitingAssetsList.Add(aAssetsName, 0);
            // Counts this call as waiting before any yield, so another call finishing meanwhile
            // does not unload the bundle while this one is pending.
            this.mWaitingAssetsList[aAssetsName]++;

            if (!this.mUsingAssetsList.ContainsKey(aAssetsName)) this.mUsingAssetsList.Add(aAssetsName, new UsingAssetsInfo());
            // New starts the download, Loading waits for whoever started it, and Ok matches no
            // case, so a bundle already held is used at once.
            switch (this.mUsingAssetsList[aAssetsName].State)
            {
                case ELoadState.New:
                    // Marked Loading before yielding, so calls arriving during the download wait
                    // instead of starting another one.
                    this.mUsingAssetsList[aAssetsName].State = ELoadState.Loading;
                    WWW www = new WWW(RMSGlobal.GetUrlPath(aAssetsName));
                    yield return www;
                    this.mUsingAssetsList[aAssetsName].Asset = www.assetBundle;
                    this.mUsingAssetsList[aAssetsName].State = ELoadState.Ok;
                    // Without a bundle the entry is dropped, so waiters stop and a later request loads again.
                    if (!this.mUsingAssetsList[aAssetsName].Asset)
                        this.mUsingAssetsList.Remove(aAssetsName);
                    www.Dispose();
                    www = null;
                    break;
                case ELoadState.Loading:
                    // A Unity object compares as false until it is assigned, so waiters spin frame
                    // by frame until the first requester stores the bundle or drops the entry.
                    while (this.mUsingAssetsList.ContainsKey(aAssetsName) && this.mUsingAssetsList[aAssetsName].Asset == false)
                        yield return null;
                    break;
            }

            // Reached with no bundle when the download failed and the entry was removed; callbacks
            // still run, with a null asset, and the count is released.
            if (!this.mUsingAssetsList.ContainsKey(aAssetsName) || !this.mUsingAssetsList[aAssetsName].Asset)
            {
                this.mWaitingAssetsList[aAssetsName] = Mathf.Max(this.mWaitingAssetsList[aAssetsName] - 1, 0);
                if (endAsyncEvent != null)
                    endAsyncEvent(name, null);
                if (endload != null)
                    endload();
                yield break;
            }

            AssetBundleRequest request = this.mUsingAssetsList[aAssetsName].Asset.LoadAssetAsync(name, typeof(Object));
            yield return request;

            if (endAsyncEvent != null)
                endAsyncEvent(name, request.asset);

            if (endload != null)
                endload();

            // Releases this call and unloads the bundle once no calls remain, unless it is locked.
            // Example: two overlapping calls raise the count to 2; the first to finish leaves 1
            // and keeps the bundle, and the second brings it to 0 and unloads it, so a later call
            // downloads it again.
            this.mWaitingAssetsList[aAssetsName] = Mathf.Max(this.mWaitingAssetsList[aAssetsName] - 1, 0);
            if (!this.mLockAssetsList.Contains(aAssetsName) && this.mWaitingAssetsList[aAssetsName] <= 0)
                this.UnloadAssets(aAssetsName);
        }
    }

    /// <summary>
    /// Load the Asset.
    /// </summary>
    /// <typeparam name="T">Class Type</typeparam>
    /// <param name="name">File Name</param>
    /// <returns></returns>
    public IEnumerator LoadResource<T>(string name, RMSUnityObject resource)
    {
        // Cleared first, so every early exit, including an unknown name or a failed bundle, leaves
        // data null.
        resource.data = null;

        if (RMSGlobal.LoadType == ELoadType.ForceAssetDB)
        {
            if (this.assetInfoList.Infos.ContainsKey(name) == false)
                yield break;

            yield return null;
            // Loads from Resources by the entry's Path and the requested type T, without touching
            // bundle state.
            resource.data = Resources.Load(this.assetInfoList.Infos[name].Path, typeof(T));
        }
        else
        {
            if (this.assetInfoList.Infos.ContainsKey(name) == false)
                yield break;

            string aAssetsName = this.assetInfoList.Infos[name].AssetName;
            if (!this.mWaitingAssetsList.ContainsKey(aAssetsName)) this.mWaitingAssetsList.Add(aAssetsName, 0);
            this.mWaitingAssetsList[aAssetsName]++;

            if (!this.mUsingAssetsList.ContainsKey(aAssetsName)) this.mUsingAssetsList.Add(aAssetsName, new UsingAssetsInfo());
            switch (this.mUsingAssetsList[aAssetsName].State)
            {
                case ELoadState.New:
                    D.log(string.Format("RMS.LoadEx <{0}> {1} New Load", typeof(T).ToString(), name));
                    this.mUsingAssetsList[aAssetsName].State = ELoadState.Loading;
                    WWW www = new WWW(RMSGlobal.GetUrlPath(aAssetsName));
                    yield return www;
                    this.mUsingAssetsList[aAssetsName].Asset = www.assetBundle;
                    this.mUsingAssetsList[aAssetsName].State = ELoadState.Ok;
                    if (!this.mUsingAssetsList[aAssetsName].Asset)
                        this.mUsingAssetsList.Remove(aAssetsName);
                    www.Dispose();
                    www = null;
                    break;
                case ELoadState.Loading:
                    while (this.mUsingAssetsList.ContainsKey(aAssetsName) && this.mUsingAssetsList[aAssetsName].Asset == false)
                        yield return null;
                    break;
            }

            if (!this.mUsingAssetsList.ContainsKey(aAssetsName) || !this.mUsingAssetsList[aAssetsName].Asset)
            {
                this.mWaitingAssetsList[aAssetsName] = Mathf.Max(this.mWaitingAssetsList[aAssetsName] - 1, 0);
                yield break;
            }

            // Bundle loads ask for Object, so T matters only in the ForceAssetDB branch and the
            // log line.
            AssetBundleRequest request = this.mUsingAssetsList[aAssetsName].Asset.LoadAssetAsync(name, typeof(Object));
            yield return request;

            resource.data = request.asset;

            // Same release and unload rule as LoadAsync.
            this.mWaitingAssetsList[aAssetsName] = Mathf.Max(this.mWaitingAssetsList[aAssetsName] - 1, 0);
            if (!this.mLockAssetsList.Contains(aAssetsName) && this.mWaitingAssetsList[aAssetsName] <= 0)
                this.UnloadAssets(aAssetsName);
        }
    }

    private void SelectErrorState(string errorStr)
    {
        // Error text mentioning a full disk or a sharing violation becomes SaveDataError, which
        // makes the loading stages skip; any other text becomes LoadCheckError.
        if (errorStr.IndexOf("Disk full") >= 0 || errorStr.IndexOf("Sharing violation") >= 0)
            RMS.VersionState = EVersionState.SaveDataError;
        else
            RMS.VersionState = EVersionState.LoadCheckError;
    }

    /// <summary>
    /// List data cropt option and save into txt file
    /// </summary>
    /// <param name="path"></param>
    /// <param name="datas"></param>
    /// <param name="isCrypt"></param>
    private void SaveResourceList(string path, string datas, bool isCrypt = false)
    {
        // ".txt" is appended to the name under the save data folder. StreamWriter replaces any
        // existing file, and a write failure is not caught here.
        string savePath = RMSGlobal.GetSaveDataPath(path + ".txt");

        // List data (saving)
        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(savePath))
        {
            // Encryption applies only to the text written; callers pass true for ResourceList and
            // false for BasePackageList.
            if (isCrypt)
                datas = RMSGlobal.DEScrypt(datas);

            sw.Write(datas);
        }
    }    

    /// <summary>
    /// Unloading the specified Assets.
    /// </summary>
    /// <param name="assetsName"></param>
    private void UnloadAssets(string assetsName)
    {
        // The bool test on the Unity object skips entries still loading, which hold no bundle yet.
        if (this.mUsingAssetsList.ContainsKey(assetsName) && this.mUsingAssetsList[assetsName].Asset)
        {
            // Unload(false) frees the bundle but keeps assets already loaded from it; removing the
            // entry makes the next request download the bundle again.
            this.mUsingAssetsList[assetsName].Asset.Unload(false);
            this.mUsingAssetsList.Remove(assetsName);
        }
        if (this.mUsingWWWList.ContainsKey(assetsName) && this.mUsingWWWList[assetsName].www != null)
        {
            this.mUsingWWWList[assetsName].www.Dispose();
            this.mUsingWWWList.Remove(assetsName);
        }
    }

    /// <summary>
    /// About do not unload the Assets.
    /// </summary>
    /// <param name="assetsName"></param>
    public void Lock(string assetsName)
    {
        // Locks by bundle name; locking twice has the same effect as locking once, and one UnLock
        // call removes it.
        if (!this.mLockAssetsList.Contains(assetsName))
        {
            this.mLockAssetsList.Add(assetsName);
        }
    }

    /// <summary>
    /// Cancel the Lock and unload the Assets.
    /// </summary>
    /// <param name="assetsName"></param>
    public void UnLock(string assetsName)
    {
        if (this.mLockAssetsList.Contains(assetsName))
        {
            this.mLockAssetsList.Remove(assetsName);
            // Unloads at once, whether or not loads of the bundle are still waiting. Unlocking a
            // name that was never locked does nothing, not even an unload.
            this.UnloadAssets(assetsName);
        }
    }
}
