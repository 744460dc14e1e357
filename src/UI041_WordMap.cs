/*
 * Drives a map panel that shows either a local map of the current town or outskirt scene or a
 * world map of towns, and switches between the two modes. OnLoadComplete builds the block images,
 * pools and static texts once; OnShow(true) then reaches InitMiniMap, which registers watchers,
 * loads the local map and, when the scene has one, the world map, and picks a starting mode.
 * Local-map markers and world-map town pieces are drawn from pools and returned by ClearLocalMap,
 * ReturnWorldTownComponent and CloseUI. While local mode is active, Update moves the player arrow
 * every frame. Notifications update single NPC markers, send the UI back to the main screen on
 * scene changes, and move the world-map player head and warrior panels.
 */
using DG.Tweening;
using ResourceManagement;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// The sNpcNotify watcher is registered once in OnLoadComplete, while the scene-status and
/// world-map watchers are registered and unregistered with each show and hide in InitMiniMap.
/// </summary>
public class UI041_WordMap : BaseUGUI , IWatcher<ESceneStatus> , IWatcher<sNpcNotify>, IWatcher<WorldMapNotifyEvent>
{
    public override string ResName
    {
        get
        {
            return "UI041";
        }
    }

    /// <summary>
    /// Used three ways: the number of block images cloned in OnLoadComplete, the cap on outskirt
    /// blocks drawn by LoadOutSkirt, and the first argument of the world-map component pool.
    /// </summary>
    private const int MAX_BLOCK_SIZE = 20;
    /// <summary>
    /// Four GameObject pools are created in OnLoadComplete, each with its own root as parent.
    /// CreateWorldMapTownComponent takes one object from each, and ReturnWorldTownComponent stores
    /// them back.
    /// </summary>
    private ResourceManagement.GameObjectPool mWorldMapImgPool;
    private ResourceManagement.GameObjectPool mWorldMapBtnPool;
    private ResourceManagement.GameObjectPool mWorldMapHintPool;
    private ResourceManagement.GameObjectPool mWorldMapAttackCityPool;
    private ResourceManagement.ObjectPool< WorldMapTownComponent> mWorldMapComponentPool;
    /// <summary>
    /// Filled by LoadWorldMap in TownDataAy order. OnStateChange(WorldMapNotifyEvent) reads it
    /// directly with state.index, so positions here must line up with WorldMapSys town indexes.
    /// </summary>
    private List<WorldMapTownComponent> mWorldMapTownList;
    /// <summary>
    /// Only the outskirt arrow in UpdateLocalMap checks this flag; the town arrow keeps updating
    /// when it is set.
    /// </summary>
    public bool isEdit = false;
    public Button SwitchButton;
    public Text SwitchText;  
    public GameObject WorldMapGroup;
    public Image TownMask;
    public RectTransform PlayerHeadRect;
    public Image PlayerHeadSprite;
    public RawImage mapImage;
    public RectTransform WorldMapContainer;
    /// <summary>
    /// The looping bob tween on the world-map player head. ClearPlayerHead kills it before
    /// UpdatePlayerHead builds a new one, and its OnKill callback also resets the field to null.
    /// </summary>
    private Sequence mPlayerHeadSeq;

    /// <summary>
    /// Toggles between local and world mode. Each direction is allowed only when the target map
    /// exists; otherwise a result-board message is shown and the mode stays the same.
    /// </summary>
    public void OnSwichClick()
    {
        sSceneType scenedata = Singleton<GData>.Inst.GetSceneData(Singleton<GPlayerData>.Inst.LocalSceneID);
        // Despite its name, isWorldMap is true when the current mode is EM_Local, so the first
        // branch handles leaving local mode for the world map.
        bool isWorldMap = Singleton<LocalMapSys>.Inst.CurrentMapAssit == EMapAssist.EM_Local;
        bool IsHaveNextMap = (scenedata.BigMapID != 0);
        bool ishavebigMap = MonoSingleton<SceneSys>.Inst.isHaveBigMap;
        bool ishaveMiddleMap = MonoSingleton<SceneSys>.Inst.isHaveMiddleMap;
        if (isWorldMap)
        {
            // Both checks are needed: a nonzero BigMapID is the same condition LoadTexture uses
            // before building the world-map towns, and SceneSys must also report a big map.
            if (IsHaveNextMap && ishavebigMap)
            {
                SwitchToWorld();

            }
            else
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.ResultBoard, GText.Get(21475));
            }
        }
        else
        {
            if (ishaveMiddleMap)
            {
                SwitchToLocal();
            }
            else
            {             
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.ResultBoard, GText.Get(21726));
            }
        }
    }

    //切换为本地地图模式
    private void SwitchToLocal()
    {
        // The mode is set first because SetScroll at the end of this method only rebuilds the list
        // when the mode is EM_Local; moving this line below it would leave the list unrefreshed.
        Singleton<LocalMapSys>.Inst.CurrentMapAssit = EMapAssist.EM_Local;

        // PK scenes and peace scenes each have their own title object, and only one is shown; both
        // display the LocalMapSys scene name.
        if (MonoSingleton<SceneSys>.Inst.isPKscene)
        {
            mPKMapObj.gameObject.SetActive(true);
            mPeaceMapObj.gameObject.SetActive(false);
            this.mPkMapText.text = Singleton<LocalMapSys>.Inst.SceneName;
        }
        else
        {
            mPKMapObj.gameObject.SetActive(false);
            mPeaceMapObj.gameObject.SetActive(true);
            mPeaceMapText.text = Singleton<LocalMapSys>.Inst.SceneName;
        }
        SwitchText.text = GText.Get(161518);
        LocalMapGroup.SetActive(true);
        if (mCurrentSceneKind == EScene.Town)
        {
            VendorText.text = GText.Get(20670);
        }
        else
        {
            VendorText.text = GText.Get(20667);
        }
        // Only the root that matches the scene kind is shown. For a kind that is neither Town nor
        // Outskirt, both roots are hidden.
        TownRootRect.gameObject.SetActive(mCurrentSceneKind == EScene.Town);
        OutSkirtMapRect.gameObject.SetActive(mCurrentSceneKind == EScene.Outskirt);
        WorldMapGroup.SetActive(false);
        // Any kind other than Outskirt uses the town list count, including kinds for which
        // LoadNone added no markers.
        int count = mLocalMapTownList.Count;
        if (mCurrentSceneKind == EScene.Outskirt)
        {
            count = mLocalMapOutSkirtList.Count;
        }
        SetScroll(count);
        // Local mode turns pixel-perfect off. SwitchToWorld and the hide branch of InitMiniMap
        // turn it back on.
        MonoSingleton<UGUIManager>.Inst.SetPixelPerfect(false);
    }

    //切换为世界地图模式
    private void SwitchToWorld()
    {
        Singleton<LocalMapSys>.Inst.CurrentMapAssit = EMapAssist.EM_World; //更改为世界地图
        SwitchText.text = GText.Get(20671);
        LocalMapGroup.SetActive(false);
        WorldMapGroup.SetActive(true);
        MonoSingleton<UGUIManager>.Inst.SetPixelPerfect(true);
        // This flag is cleared after the world map is already built: LoadWorldMap, called earlier
        // from InitMiniMap, passed the previous value to every town component as its hint flag.
        Singleton<PubSys>.Inst.isShowPubBtn = false;
    }

    /// <summary>
    /// The local map is always loaded. The world map is loaded only when BigMapID is nonzero, and
    /// it is passed LocalSceneID cast to ushort.
    /// </summary>
    public void LoadTexture(ref sSceneType scenedata)
    {
        LoadLocalMap(ref scenedata);   //加载本地地图图片
        if (scenedata.BigMapID != 0) //如果有 世界地图资源
        {
            LoadWorldMap((ushort)Singleton<GPlayerData>.Inst.LocalSceneID);   //加载世界地图图片
        }
    }

    #region 加载本地地图图片
    //加载本地地图
    public void LoadLocalMap(ref sSceneType scenedata)
    {
        // Exceptions from the loaders are caught and passed to D.error, so InitMiniMap still goes
        // on to pick a mode when loading stopped partway.
        try
        {
            switch (mCurrentSceneKind)
            {
                case EScene.Town:
                    LoadTown(ref scenedata);
                    break;
                case EScene.Outskirt:
                    LoadOutSkirt(ref scenedata);
                    break;
                default:
                    LoadNone(ref scenedata);
                    break;
            }
        }
        catch (System.Exception ex)
        {
            D.error(ex);
        }
    }

    /// <summary>
    /// The texture name pads MeshKind to three digits, so MeshKind 7 gives "T_Map_007". Markers are
    /// created before the arrow and panel siblings are set and before the scroll count is read, and
    /// AdjustLocalMapPosition comes last because it needs the arrow position that UpdateLocalMap
    /// sets.
    /// </summary>
    private void LoadTown(ref sSceneType sceneData)
    {
        string TextureName = string.Format("T_Map_{0:000}", sceneData.MeshKind);
        TextureManager.Load(TextureName, localImg);
        LoadTownNpcImg();
        SetTownSible();
        SetScroll(mLocalMapTownList.Count);
        UpdateLocalMap();
        AdjustLocalMapPosition();
    }

    private void LoadOutSkirt(ref sSceneType sceneData)
    {
        // The block size comes from the template block's width, and the scale is that width
        // divided by 45; a 90-wide template gives mOutSkirtResolution 2. Both bounds are reset to
        // zero, which SetOutSkirtPosition treats as not set yet.
        mblockSize = mLocalmapBlockRect.sizeDelta.x;
        mOutSkirtResolution = mblockSize / 45;
        minBlockPosition_Local = Vector2.zero;
        maxBlockPosition_Local = Vector2.zero;

        Dictionary<ushort, sMapBlockType> MapBlockList = Singleton<GData>.Inst.GetMapBlockList();
        // Blocks are visited in the dictionary's key enumeration order, and each one takes the
        // next slot in mCurrentBlockImgList.
        ushort[] blockKeys = MapBlockList.Keys.ToArray<ushort>();
        sMapBlockType block = new sMapBlockType();
        int index = 0;
        for (int i = 0; i < blockKeys.Length && index < MAX_BLOCK_SIZE; ++i)
        {
            block = MapBlockList[blockKeys[i]];
            RawImage blockImg = mCurrentBlockImgList[index++];
            // A hidden block still uses up its slot, because index was advanced on the line above.
            if (block.PrefabKind == 99)//如果等于99，就隐藏
            {
                blockImg.gameObject.SetActive(false);
                continue;
            }
            LoadOutSkirtTexture(blockImg, GetOutSkirtTextureName(block.MapNo));
            SetOutSkirtPosition(block, blockImg.rectTransform);
            // Each placed block becomes the first child of mBlockRootRect, so blocks stay behind
            // the markers and the arrow, and a later block ends up behind an earlier one.
            blockImg.rectTransform.SetAsFirstSibling();
            // This check runs only after a visible block. The loop condition also stops the loop
            // after a hidden block at slot MAX_BLOCK_SIZE-1.
            if (index >= MAX_BLOCK_SIZE)
            {
                break;
            }
        }
        // Unused slots are hidden. For example, if 12 slots were consumed, slots 12 to 19 are
        // turned off.
        for (int i = index; i < MAX_BLOCK_SIZE; ++i)
        {
            mCurrentBlockImgList[i].gameObject.SetActive(false);
        }
        // The panel size depends on maxBlockPosition_Local, so it must run after every block has
        // been placed.
        ReSetBlockPanelSize();
        LoadOutSkirtNpcImg();
        SetScroll(mLocalMapOutSkirtList.Count);
        UpdateLocalMap();
        AdjustLocalMapPosition();
    }

    /// <summary>
    /// When GFunction.CheckClamp rejects mapKind against 1 and 6, kind 4 is used. Otherwise the
    /// kind goes straight into the name, so mapKind 2 gives "T_Map_S2".
    /// </summary>
    private string GetOutSkirtTextureName(byte mapKind)
    {
        if (!GFunction.CheckClamp(mapKind, 1, 6))
        {
            mapKind = 4;
        }
        return string.Format("T_Map_S{0}", mapKind);
    }

    private void LoadOutSkirtTexture(RawImage img, string textureName)
    {
        TextureManager.Load(textureName, img);
    }

    private void SetOutSkirtPosition(sMapBlockType block, RectTransform blockTrans)
    {
        // Blocks are rotated about z by the negated MapRotateY.
        blockTrans.localRotation = Quaternion.Euler(0, 0, -block.MapRotateY);
        // BlockNo holds a column in its hundreds and a row in the remainder, each counted from 1
        // and shifted by one extra block. With an integer BlockNo of 203 and block size 90, x =
        // (2-1)*90+90 = 180 and y = (3-1)*90+90 = 270.
        float mapX = (block.BlockNo / 100 - 1) * mblockSize + mblockSize;
        float mapY = (block.BlockNo % 100 - 1) * mblockSize + mblockSize;

        blockTrans.anchoredPosition = new Vector2(mapX, mapY);
        // A bound of zero counts as unset, so the first block always sets all four values and
        // later blocks widen them.
        if (blockTrans.anchoredPosition.x > maxBlockPosition_Local.x || maxBlockPosition_Local.x == 0)
        {
            maxBlockPosition_Local.x = mapX;
        }
        if (blockTrans.anchoredPosition.y > maxBlockPosition_Local.y || maxBlockPosition_Local.y == 0)
        {
            maxBlockPosition_Local.y = mapY;
        }

        if (blockTrans.anchoredPosition.x < minBlockPosition_Local.x || minBlockPosition_Local.x == 0)
        {
            minBlockPosition_Local.x = mapX;
        }
        if (blockTrans.anchoredPosition.y < minBlockPosition_Local.y || minBlockPosition_Local.y == 0)
        {
            minBlockPosition_Local.y = mapY;
        }
    }

    private void ReSetBlockPanelSize()
    {
        // One block size is added to the largest position so the farthest block fits. A max of
        // (270, 360) with size 90 gives (360, 450). Only the max bound is used here.
        mBlockRootRect.sizeDelta = new Vector2(maxBlockPosition_Local.x + mblockSize, maxBlockPosition_Local.y + mblockSize);
    }

    /// <summary>
    /// Markers come from both NpcManager and FloorManager, and entries with an empty spriteName are
    /// skipped. The one-block offset matches the margin that SetOutSkirtPosition adds to every
    /// block.
    /// </summary>
    private void LoadOutSkirtNpcImg()
    {
        List<sMapNpc> npcList = MonoSingleton<NpcManager>.Inst.GetAllLocalMapNpc();
        if (npcList != null)
        {
            for (int i = 0; i < npcList.Count; ++i)
            {
                if (npcList[i].spriteName == string.Empty)
                {
                    continue;
                }
                LocalMapComponent comp = CreateLocalMapComponent(npcList[i], EScene.Outskirt, new Vector2(mblockSize, mblockSize));
                if (comp == null)
                {
                    continue;
                }
                mLocalMapOutSkirtList.Add(comp);
            }
        }
        npcList = MonoSingleton<FloorManager>.Inst.GetAllLocalMapNpc();
        if (npcList != null)
        {
            for (int i = 0; i < npcList.Count; ++i)
            {
                if (npcList[i].spriteName == string.Empty)
                {
                    continue;
                }
                LocalMapComponent comp = CreateLocalMapComponent(npcList[i], EScene.Outskirt, new Vector2(mblockSize, mblockSize));
                if (comp == null)
                {
                    continue;
                }
                mLocalMapOutSkirtList.Add(comp);
            }
        }

        if (mLocalMapOutSkirtList.Count > 0)
        {
            mLocalMapOutSkirtList.Sort(NpcImgSort);
            // The list is sorted ascending and then walked from the end, so the entry with the
            // lowest SortOrder gets SetIconLastSible called last. With orders 1, 3 and 5, the
            // order-1 icon is handled last.
            for (int i = mLocalMapOutSkirtList.Count - 1; i >= 0; --i)
            {
                mLocalMapOutSkirtList[i].SetIconLastSible();
            }
        }
        // The arrow is moved after the marker loop so it ends up as the last child.
        playerArrow_OutSkirt.rectTransform.SetAsLastSibling();
    }

    /// <summary>
    /// Orders ascending by SortOrder. Equal values return 0, and List.Sort is not stable, so
    /// markers with equal SortOrder can swap places.
    /// </summary>
    private int NpcImgSort(LocalMapComponent a, LocalMapComponent b)
    {
        if (a.SortOrder > b.SortOrder)
        {
            return 1;
        }
        else if (a.SortOrder < b.SortOrder)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// TownPanelRect is moved after the arrow, so if the two share a parent, the panel ends up
    /// above the arrow.
    /// </summary>
    private void SetTownSible()
    {
        playerArrow_Town.rectTransform.SetAsLastSibling();
        TownPanelRect.SetAsLastSibling();
    }

    /// <summary>
    /// Works like the outskirt loader but with a zero offset and without the sibling loop. A null
    /// NpcManager list returns at once, which also skips the FloorManager list. The sort keeps list
    /// indexes in step with the scroll rows that GetLocalMapComponent serves.
    /// </summary>
    private void LoadTownNpcImg()
    {
        List<sMapNpc> npcList = MonoSingleton<NpcManager>.Inst.GetAllLocalMapNpc();
        if (npcList == null)
        {
            return;
        }
        for (int i = 0; i < npcList.Count; ++i)
        {
            if (npcList[i].spriteName == string.Empty)
            {
                continue;
            }
            LocalMapComponent comp = CreateLocalMapComponent(npcList[i], EScene.Town, Vector2.zero);
            if (comp == null)
            {
                continue;
            }
            mLocalMapTownList.Add(comp);
        }
        npcList = MonoSingleton<FloorManager>.Inst.GetAllLocalMapNpc();
        for (int i = 0; i < npcList.Count; ++i)
        {
            if (npcList[i].spriteName == string.Empty)
            {
                continue;
            }
            LocalMapComponent comp = CreateLocalMapComponent(npcList[i], EScene.Town, Vector2.zero);
            if (comp == null)
            {
                continue;
            }
            mLocalMapTownList.Add(comp);
        }
        mLocalMapTownList.Sort(NpcImgSort);
    }

    private void LoadNone(ref sSceneType sceneData)
    {
    }

    /// <summary>
    /// 通过sceneId获取存储世界地图路径
    /// </summary>
    /// <param name="sceneID"></param>
    /// <returns></returns>
    private string GetSceneIDToWorldMapString(ushort sceneID)
    {
        // The sceneID argument is not read, so every scene loads the same world-map texture.
        return "T_006";
    }
    #endregion

    #region 加载世界地图图片
    /// <summary>
    /// Takes one component and one object from each of the four GameObject pools. Each object is
    /// named after the town's SceneID (SceneID 12 gives "TownBtn_12"), parented under its root and
    /// moved to local zero before being handed to Init.
    /// </summary>
    private WorldMapTownComponent CreateWorldMapTownComponent(int index, sWorldMapTown townData, bool isLock, bool isHint)
    {
        WorldMapTownComponent comp = mWorldMapComponentPool.New();

        Button btn = mWorldMapBtnPool.New().GetComponent<Button>();
        btn.gameObject.name = string.Format("TownBtn_{0}", townData.SceneID);
        btn.transform.SetParent(WorldMapBtnRoot.transform);
        btn.transform.localPosition = Vector3.zero;
        btn.transform.localScale = Vector3.one;

        WorldMapLock maplock = mWorldMapImgPool.New().GetComponent<WorldMapLock>();
        maplock.gameObject.name = string.Format("TownImg_{0}", townData.SceneID);
        maplock.transform.SetParent(WorldMapTextureRoot.transform);
        maplock.transform.localPosition = Vector3.zero;
        maplock.transform.localScale = Vector3.one;

        WorldMapHint hint = mWorldMapHintPool.New().GetComponent<WorldMapHint>();
        hint.gameObject.name = string.Format("Hint_{0}", townData.SceneID);
        hint.transform.SetParent(WorldMapHintRoot.transform);
        hint.transform.localPosition = Vector3.zero;

        WorldMapAttackCity city = mWorldMapAttackCityPool.New().GetComponent<WorldMapAttackCity>();
        city.gameObject.name = string.Format("AttackCity_{0}", townData.SceneID);
        city.transform.SetParent(WorldMapAttackCityRoot.transform);
        city.transform.localPosition = Vector3.zero;
        city.transform.localScale = Vector3.one;

        // The hint and attack-city clones were just moved to zero, so Init also receives the y of
        // each template's original position.
        comp.Init(townData, isLock, index, btn, maplock, hint, isHint, WorldMapHintOri.transform.localPosition.y, city, WorldMapAttackCityOri.anchoredPosition.y);

        return comp;
    }

    /// <summary>
    /// Town markers sit at npc.pos * resolution + Offset; with resolution 2.5 and pos (40, 80), a
    /// zero offset gives (100, 200). Outskirt markers subtract 22.5 from each axis before scaling;
    /// with pos (67.5, 22.5), scale 2 and offset (90, 90), the result is (180, 90). Town images go
    /// under localImg and outskirt images under mBlockRootRect.
    /// </summary>
    private LocalMapComponent CreateLocalMapComponent(sMapNpc npc, EScene sceneKind, Vector2 Offset)
    {
        LocalMapComponent comp = null;
        if (sceneKind == EScene.Town)
        {
            comp = mLocalMapComponentTownPool.New();
            Image img = TownImgPool.New().GetComponent<Image>();
            img.transform.SetParent(localImg.transform);
            img.rectTransform.localPosition = Vector3.zero;
            img.rectTransform.localScale = Vector3.one;

            img.rectTransform.anchoredPosition = npc.pos * resolution + Offset;

            comp.Init(this, npc, sceneKind, img, npc.sortOrder, img.rectTransform.anchoredPosition);
        }
        else
        {
            comp = mLocalMapComponentOutSkirtPool.New();
            Image img = OutSkirtImgPool.New().GetComponent<Image>();
            img.transform.SetParent(mBlockRootRect.transform);
            img.rectTransform.localPosition = Vector3.zero;
            img.rectTransform.localScale = Vector3.one;
            // mTempPos is scratch space shared with UpdateLocalMap. Both axes are overwritten
            // before each use, so no value carries over between calls.
            mTempPos.x = npc.pos.x - 22.5f;
            mTempPos.y = npc.pos.y - 22.5f;
            img.rectTransform.anchoredPosition = mTempPos * mOutSkirtResolution + Offset;

            comp.Init(this, npc, sceneKind, img, npc.sortOrder, img.rectTransform.anchoredPosition);
        }
        return comp;
    }

    /// <summary>
    /// The right-hand side includes the current anchoredPosition, so the result simplifies to
    /// center minus the rotated, scaled arrow position, no matter where the map was. With arrow
    /// (100, 50), no rotation, MapScale 1 and a viewport center of (0, 0), the map ends at (-100,
    /// -50), which puts the arrow in the middle.
    /// </summary>
    public void AdjustLocalMapPosition()
    {        
        if (mCurrentSceneKind == EScene.Town)
        {
            TownMapRect.anchoredPosition -= (playerArrow_Town.rectTransform.anchoredPosition.Rotate(TownMapRect.localRotation.eulerAngles.z) * Singleton<LocalMapSys>.Inst.MapScale + TownMapRect.anchoredPosition - TownRootRect.rect.center);
        }
        else
        {
            mBlockRootRect.anchoredPosition -= (playerArrow_OutSkirt.rectTransform.anchoredPosition.Rotate(mBlockRootRect.localRotation.eulerAngles.z) * Singleton<LocalMapSys>.Inst.MapScale + mBlockRootRect.anchoredPosition - mBlockPanelRect.rect.center);
        }
    }

    /// <summary>
    /// Centers the world map on the player head but limits the shift to half the size difference
    /// between map and container. With a map 2000 wide and a container 1000 wide, the limit is 500,
    /// so a head at x 700 gives x -500 and a head at x -300 gives x 300.
    /// </summary>
    private void AdjustWorldMapPosition()
    {
        float minX = Mathf.Abs(mapImage.rectTransform.rect.width - WorldMapContainer.rect.width) / 2;
        float minY = Mathf.Abs(mapImage.rectTransform.rect.height - WorldMapContainer.rect.height) / 2;

        float x = -PlayerHeadRect.anchoredPosition.x;
        if (Mathf.Abs(PlayerHeadRect.anchoredPosition.x) > minX)
        {
            if (x > 0)
            {
                x = minX;
            }
            else
            {
                x = -minX;
            }
        }

        float y = -PlayerHeadRect.anchoredPosition.y; ;
        if (Mathf.Abs(PlayerHeadRect.anchoredPosition.y) > minY)
        {
            if (y > 0)
            {
                y = minY;
            }
            else
            {
                y = -minY;
            }
        }
       
        mapImage.rectTransform.anchoredPosition = new Vector2(x, y);
    }

    /// <summary>
    /// 加载世界地图
    /// </summary>
    /// <param name="sceneID">当前场景ID</param>
    private void LoadWorldMap(ushort sceneID)
    {
        Singleton<WorldMapSys>.Inst.OnRefreshLockAy();     //刷新当前锁住Ay

        TextureManager.Load(GetSceneIDToWorldMapString(sceneID), mapImage);

        // Both arrays are read after the refresh, and isLockAy is indexed with the same i as
        // townDataAy, so it must be at least as long.
        sWorldMapTown[] townDataAy = Singleton<WorldMapSys>.Inst.TownDataAy;
        bool[] isLockAy = Singleton<WorldMapSys>.Inst.TownLockAy;

        int selectIndex = Singleton<WorldMapSys>.Inst.SelectTownIndex;   //选择那个存储的序列
        // isIndex is true when no town index was stored (-1). In that case the loop picks the town
        // whose SceneID matches sceneID and passes false as the second argument to
        // OnWorldMapClick. A stored index is kept and passed with true. If no town matches, -1 is
        // passed.
        bool isIndex = selectIndex == -1;
        for (int i = 0; i < townDataAy.Length; ++i)
        {
            WorldMapTownComponent comp = CreateWorldMapTownComponent(i, townDataAy[i], isLockAy[i], Singleton<PubSys>.Inst.isShowPubBtn);
            if (comp == null)
            {
                continue;
            }
            mWorldMapTownList.Add(comp);
            if (townDataAy[i].SceneID == sceneID && isIndex)  //如果不播放指引动画
            {
                selectIndex = i;
            }   
        }
        // The head stays hidden here. OnStateChange(WorldMapNotifyEvent) shows it again for an
        // unlocked town.
        PlayerHeadRect.gameObject.SetActive(false);
        Singleton<WorldMapSys>.Inst.OnWorldMapClick(selectIndex, !isIndex); //更新各种UI
    }
    #endregion

    /// <summary>
    /// World components are returned to their pools before Clear is called on them, and the list
    /// slots are set to null before the list is emptied. The local markers are then released, and
    /// the UI goes back to the main screen only when ToMainUI is true.
    /// </summary>
    public void CloseUI(bool ToMainUI = true)
    {
        for (int i = 0; i < mWorldMapTownList.Count; ++i)
        {
            ReturnWorldTownComponent(mWorldMapTownList[i]);
            mWorldMapTownList[i].Clear();
            mWorldMapTownList[i] = null;
        }
        mWorldMapTownList.Clear();
        ClearLocalMap();

        if (ToMainUI)
        {
            MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        }
    }

    /// <summary>
    /// Both marker lists are released whatever the current scene kind is. Here each marker is
    /// cleared before it goes back to its pool.
    /// </summary>
    public void ClearLocalMap()
    {
        for (int i = 0; i < mLocalMapOutSkirtList.Count; ++i)
        {
            mLocalMapOutSkirtList[i].Clear();
            ReturnLocalComponentOutSkirt(mLocalMapOutSkirtList[i]);
        }
        for (int i = 0; i < mLocalMapTownList.Count; ++i)
        {
            mLocalMapTownList[i].Clear();
            ReturnLocalComponentTown(mLocalMapTownList[i]);
        }
        mLocalMapOutSkirtList.Clear();
        mLocalMapTownList.Clear();
    }

    protected override void OnShow(bool isShow)
    {
        // The select highlights are hidden on each show so a highlight from an earlier visit does
        // not reappear.
        if (isShow)
        {
            TownSelectEffect.gameObject.SetActive(false);
            OutSkirtSelectEffect.gameObject.SetActive(false);
        }
        InitMiniMap(isShow);
    }

    /// <summary>
    /// On show, mCurrentSceneKind and resolution are set before LoadTexture, because LoadLocalMap
    /// switches on the kind and marker positions use the resolution. resolution is the localImg
    /// width over 200, so a width of 600 gives 3. Markers are added without clearing the lists
    /// here; ClearLocalMap or CloseUI empties them.
    /// </summary>
    private void InitMiniMap(bool isShow)
    {
        if (isShow)
        {
            Singleton<NotifyManager>.Inst.Register(this as IWatcher<ESceneStatus>);
            Singleton<NotifyManager>.Inst.Register(this as IWatcher<WorldMapNotifyEvent>);
            PlayerHeadSprite.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(GFunction.GetPlayerHeadIcon((byte)Singleton<GPlayerData>.Inst.Sex, (EJobKind)Singleton<GPlayerData>.Inst.Job));
            RefreshWarrior();
            resolution = localImg.rectTransform.sizeDelta.x / 200f;
            sSceneType scenedata = Singleton<GData>.Inst.GetSceneData(Singleton<GPlayerData>.Inst.LocalSceneID);
            mCurrentSceneKind = MonoSingleton<SceneSys>.Inst.SceneKind;

            LoadTexture(ref scenedata);    //加载地图图片
            // The starting mode follows WorldMapSys.NextMapKind, but only when that map exists.
            // Otherwise the UI goes to the last page instead.
            if (Singleton<WorldMapSys>.Inst.NextMapKind == EMapAssist.EM_Local && MonoSingleton<SceneSys>.Inst.isHaveMiddleMap)
            {
                SwitchToLocal();
            }
            else if (Singleton<WorldMapSys>.Inst.NextMapKind == EMapAssist.EM_World && MonoSingleton<SceneSys>.Inst.isHaveBigMap)
            {
                SwitchToWorld();
            }
            else
            {
                MonoSingleton<UGUIManager>.Inst.LastPage();
            }
        }
        else
        {
            // On hide, the two per-show watchers are unregistered only when the NotifyManager
            // singleton still exists, and pixel-perfect is turned back on.
            if(Singleton<NotifyManager>.IsExist)
            {
                Singleton<NotifyManager>.Inst.UnRegister(this as IWatcher<WorldMapNotifyEvent>);
                Singleton<NotifyManager>.Inst.UnRegister(this as IWatcher<ESceneStatus>);
            }
            MonoSingleton<UGUIManager>.Inst.SetPixelPerfect(true);
        }
    }

    #region 和小地图地图相关
    void Update()
    {
        // The arrow moves every frame in local mode only. In world mode, the head moves only
        // through world-map notifications.
        if (Singleton<LocalMapSys>.Inst.CurrentMapAssit == EMapAssist.EM_Local)
        {
            UpdateLocalMap();
        }
    }
    private void ClearPlayerHead()
    {
        if(mPlayerHeadSeq != null)
        {
            mPlayerHeadSeq.Kill();
            mPlayerHeadSeq = null;
        }
    }
    /// <summary>
    /// The start point is read from the head's current position, so OnStateChange sets
    /// PlayerHeadRect first. A head at (100, 200) rises to (100, 230) over 0.5 s and returns over
    /// 0.5 s, looping forever (-1). Auto-kill and recycling are off, so the sequence stays valid
    /// until ClearPlayerHead kills it.
    /// </summary>
    private void UpdatePlayerHead()
    {
        Vector2 firstPos = new Vector2(PlayerHeadRect.anchoredPosition.x,PlayerHeadRect.anchoredPosition.y + 30);
        Vector2 secondPos = new Vector2(firstPos.x, firstPos.y - 30);
        mPlayerHeadSeq = DOTween.Sequence().SetRecyclable(false).SetAutoKill(false).SetLoops(-1).Pause().OnKill(()=> 
        {
            mPlayerHeadSeq = null;
        });
        mPlayerHeadSeq.Append(PlayerHeadRect.DOAnchorPos(firstPos, 0.5f));
        mPlayerHeadSeq.Append(PlayerHeadRect.DOAnchorPos(secondPos, 0.5f));
        mPlayerHeadSeq.Play();
    }

    /// <summary>
    /// 更新小地图信息
    /// </summary>
    public void UpdateLocalMap()
    {
        if (mCurrentSceneKind == EScene.Town)
        {
            // The town arrow is placed at MapPlayerPos times resolution and rotated by the player
            // rotation plus the town map's own z angle.
            playerArrow_Town.rectTransform.anchoredPosition = Singleton<LocalMapSys>.Inst.MapPlayerPos * resolution;
            playerArrow_Town.rectTransform.rotation = Quaternion.Euler(0, 0,Singleton<LocalMapSys>.Inst.MapPlayerRotation + TownMapRect.rotation.eulerAngles.z);            
        }
        else if (mCurrentSceneKind == EScene.Outskirt)
        {
            // Uses the player's world x and z with the same transform as outskirt markers plus a
            // one-block offset. With x 67.5, scale 2 and block size 90, the arrow x is 0*2+90 =
            // 90.
            mTempPos.x = (MonoSingleton<PlayerManager>.Inst.Self.Position.x - 22.5f) * mOutSkirtResolution + mblockSize;
            mTempPos.y = (MonoSingleton<PlayerManager>.Inst.Self.Position.z - 22.5f) * mOutSkirtResolution + mblockSize;
            // The update is skipped when the arrow is already there; Unity's Vector2 equality is
            // approximate, so very small moves also count as no change.
            if (playerArrow_OutSkirt.rectTransform.anchoredPosition == mTempPos)
            {
                return;
            }
            if (isEdit) //在编辑模式下，大地图不随剑客移动
            {
                return;
            }
            playerArrow_OutSkirt.rectTransform.anchoredPosition = mTempPos;
            playerArrow_OutSkirt.rectTransform.rotation = Quaternion.Euler(0,0, Singleton<LocalMapSys>.Inst.MapPlayerRotation + TownMapRect.rotation.eulerAngles.z);            
        }
    }	
  
    public void OnLocalMapTownClick()
    {
    }

    public void OnLocalMapOutSkirtClick()
    {
    }

    
    #endregion

    #region 刷新世界地图按钮
    /// <summary>
    /// Only the town panel can show; the outskirt panel is hidden. When the player is right of
    /// center (x &gt; 0), the panel is anchored at x 0 with its saved x mirrored. Otherwise the
    /// saved defaults from OnLoadComplete come back. A PubNo of 0 leaves Count at 0, which hides
    /// the slots and shows the no-warrior text.
    /// </summary>
    private void ShowTownWarrior(bool isShow, Vector2 playerpos, byte PubNo)
    {
        TownWarriorRect.gameObject.SetActive(isShow);
        OutSkirtWarriorRect.gameObject.SetActive(false);

        if (playerpos.x > 0)
        {
            TownWarriorRect.anchorMin = new Vector2(0, TownWarriorRect.anchorMin.y);
            TownWarriorRect.anchorMax = new Vector2(0, TownWarriorRect.anchorMax.y);
            TownWarriorRect.anchoredPosition = new Vector2(-mDefaultTownWarriorAnchoredPosition.x, mDefaultTownWarriorAnchoredPosition.y);
        }
        else
        {
            TownWarriorRect.anchorMin = mDefaultTownWarriorMinPivot;
            TownWarriorRect.anchorMax = mDefaultTownWarriorMaxPivot;
            TownWarriorRect.anchoredPosition = mDefaultTownWarriorAnchoredPosition;
        }
            
        int Count = 0;
        if (PubNo > 0)
        {
            List<ushort> warrlist = Singleton<WorldMapSys>.Inst.GetPubNoWarriorList(PubNo);
            if (warrlist != null)
            {
                for (int i = 0; i < warrlist.Count; ++i)
                {
                    // Count also counts entries whose warrior ID is 0, and those slots are hidden.
                    // The warrior list must be no longer than the slot arrays, since it indexes
                    // them with the same i.
                    ++Count;
                    sWarriorType warr = Singleton<GData>.Inst.GetWarriorData(warrlist[i]);
                    if (warr.ID == 0)
                    {
                        mTownWarriorBtnImgAy[i].gameObject.SetActive(false);
                        continue;
                    }

                    mTownWarriorBtnImgAy[i].sprite = GFunction.GetColorLvIcon((byte)(warr.Rarity + 1));
                    mTownWarriorIconAy[i].sprite = GFunction.GetWarriorIcon(warr.ID);
                    mTownWarriorStarAy[i].sprite = GFunction.GetRankStarIcon((byte)(warr.Rarity + 1));
                    mTownWarriorBtnImgAy[i].gameObject.SetActive(true);
                }
            }
        }
        if (Count == 0)
        {
            TownWarriorBtnContainer.gameObject.SetActive(false);
            NoTownWarriorText.gameObject.SetActive(true);
        }
        else
        {
            TownWarriorBtnContainer.gameObject.SetActive(true);
            NoTownWarriorText.gameObject.SetActive(false);
            // Slots from index Count onward are hidden. With 5 slots and 3 entries, the loop runs
            // i = 4 and 5 and hides slots 3 and 4.
            for (int i = Count + 1; i <= mTownWarriorBtnImgAy.Length; ++i)
            {
                mTownWarriorBtnImgAy[i - 1].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Mirrors ShowTownWarrior for outskirts, with the warriors taken from scenedata.InfoAy. Count
    /// rises on every loop pass, so it always ends equal to InfoAy.Length, and the empty state
    /// shows only when InfoAy is empty.
    /// </summary>
    private void ShowOutSkirtWarrior(bool isShow,sSceneType scenedata, Vector2 playerpos)
    {
        OutSkirtWarriorRect.gameObject.SetActive(isShow);
        TownWarriorRect.gameObject.SetActive(false);

        if (playerpos.x > 0)
        {
            OutSkirtWarriorRect.anchorMin = new Vector2(0, OutSkirtWarriorRect.anchorMin.y);
            OutSkirtWarriorRect.anchorMax = new Vector2(0, OutSkirtWarriorRect.anchorMax.y);
            OutSkirtWarriorRect.anchoredPosition = new Vector2(-mDefaultOutSkirtWarriorAnchoredPosition.x, mDefaultOutSkirtWarriorAnchoredPosition.y);
        }
        else
        {
            OutSkirtWarriorRect.anchorMin = mDefaultOutSkirtWarriorMinPivot;
            OutSkirtWarriorRect.anchorMax = mDefaultOutSkirtWarriorMaxPivot;
            OutSkirtWarriorRect.anchoredPosition = mDefaultOutSkirtWarriorAnchoredPosition;
        }

        int Count = 0;
        for (int i = 0; i < scenedata.InfoAy.Length; ++i)
        {
            ++Count;
            sWarriorType warr = Singleton<GData>.Inst.GetWarriorData((ushort)scenedata.InfoAy[i]);
            if(warr.ID == 0)
            {
                mOutSkirtWarriorBtnImgAy[i].gameObject.SetActive(false);
                continue;
            }

            mOutSkirtWarriorBtnImgAy[i].sprite = GFunction.GetColorLvIcon((byte)(warr.Rarity + 1));
            mOutSkirtWarriorIconAy[i].sprite = GFunction.GetWarriorIcon(warr.ID);
            mOutSkirtWarriorStarAy[i].sprite = GFunction.GetRankStarIcon((byte)(warr.Rarity + 1));
            mOutSkirtWarriorBtnImgAy[i].gameObject.SetActive(true);
        }
        if (Count == 0)
        {
            OutSkirtWarriorBtnContainer.gameObject.SetActive(false);
            NoOutSkirtWarriorText.gameObject.SetActive(true);
        }
        else
        {
            OutSkirtWarriorBtnContainer.gameObject.SetActive(true);
            NoOutSkirtWarriorText.gameObject.SetActive(false);

            // When every slot was filled, there is nothing left to hide.
            if (Count == mOutSkirtWarriorBtnImgAy.Length)
            {
                return;
            }

            for (int i = Count + 1; i <= mOutSkirtWarriorBtnImgAy.Length; ++i)
            {
                mOutSkirtWarriorBtnImgAy[i - 1].gameObject.SetActive(false);
            }
        }
    }
    #endregion

    /// <summary>
    /// The button, icon and star arrays are indexed together: slot i in each belongs to the same
    /// warrior.
    /// </summary>
    public Image[] mTownWarriorBtnImgAy;
    public Image[] mOutSkirtWarriorBtnImgAy;

    public Image[] mTownWarriorIconAy;
    public Image[] mOutSkirtWarriorIconAy;

    public Image[] mTownWarriorStarAy;
    public Image[] mOutSkirtWarriorStarAy;

    public RectTransform TownWarriorRect;
    public RectTransform OutSkirtWarriorRect;

    public GameObject TownWarriorBtnContainer;
    public GameObject OutSkirtWarriorBtnContainer;

    /// <summary>
    /// Saved once in OnLoadComplete and restored when the player is at or left of center.
    /// </summary>
    private Vector2 mDefaultTownWarriorAnchoredPosition;
    private Vector2 mDefaultTownWarriorMinPivot;
    private Vector2 mDefaultTownWarriorMaxPivot;

    private Vector2 mDefaultOutSkirtWarriorAnchoredPosition;
    private Vector2 mDefaultOutSkirtWarriorMinPivot;
    private Vector2 mDefaultOutSkirtWarriorMaxPivot;
    public Text WarriorLocateLevel;
    public Text TownWarriorTitle;
    public Text TownTransText;
    public Text TownClickCloseText;
    public Text OutSkirtWarriorTitle;
    public Text OutSkirtTransText;
    public Text OutSkirtClickCloseText;
    public Text NoTownWarriorText;
    public Text NoOutSkirtWarriorText;

    /// <summary>
    /// One-time setup that must run before InitMiniMap, because the pools, lists and block images
    /// built here are used during loading. It creates MAX_BLOCK_SIZE block clones under
    /// mBlockRootRect, builds every pool, saves the warrior-panel anchors and sets the fixed texts.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mCurrentBlockImgList = new List<RawImage>();
        for (int i = 0; i < MAX_BLOCK_SIZE; ++i)
        {
            RawImage img = GameObject.Instantiate(mLocalmapBlockRect.gameObject).GetComponent<RawImage>();
            img.gameObject.transform.SetParent(mBlockRootRect);
            img.gameObject.transform.localPosition = Vector3.zero;
            img.gameObject.transform.localScale = Vector3.one;
            mCurrentBlockImgList.Add(img);
        };
        mWorldMapComponentPool = new ObjectPool<WorldMapTownComponent>(MAX_BLOCK_SIZE, 40);
        mWorldMapTownList = new List<WorldMapTownComponent>();
        mWorldMapImgPool = new GameObjectPool(WorldMapImgOri, Vector3.zero, new Quaternion(), WorldMapTextureRoot.transform);
        mWorldMapHintPool = new GameObjectPool(WorldMapHintOri, Vector3.zero, new Quaternion(), WorldMapHintRoot.transform);
        mWorldMapBtnPool = new GameObjectPool(WorldMapBtnOri, Vector3.zero, new Quaternion(), WorldMapBtnRoot.transform);
        mWorldMapAttackCityPool = new GameObjectPool(WorldMapAttackCityOri.gameObject, Vector3.zero, new Quaternion(), WorldMapAttackCityRoot.transform);
        mLocalMapComponentOutSkirtPool = new ObjectPool<LocalMapComponent>(10,40);
        mLocalMapOutSkirtList = new List<LocalMapComponent>();
        OutSkirtImgPool = new GameObjectPool(OutSkirtImgOri, Vector3.zero, new Quaternion(), OutSkirtMapRect);
        mLocalMapComponentTownPool = new ObjectPool<LocalMapComponent>(10,40);
        mLocalMapTownList = new List<LocalMapComponent>();
        TownImgPool = new GameObjectPool(TownImgOri, Vector3.zero, new Quaternion(), TownMapRect);

        mDefaultTownWarriorAnchoredPosition = TownWarriorRect.anchoredPosition;
        mDefaultTownWarriorMinPivot = TownWarriorRect.anchorMin;
        mDefaultTownWarriorMaxPivot = TownWarriorRect.anchorMax;

        mDefaultOutSkirtWarriorAnchoredPosition = OutSkirtWarriorRect.anchoredPosition;
        mDefaultOutSkirtWarriorMinPivot = OutSkirtWarriorRect.anchorMin;
        mDefaultOutSkirtWarriorMaxPivot = OutSkirtWarriorRect.anchorMax;
        ScrollSys.Init();
        TownWarriorTitle.text = GText.Get(20672);
        TownTransText.text = GText.Get(210153);
        TownClickCloseText.text = GText.Get(160696);
        OutSkirtWarriorTitle.text = GText.Get(20673);
        OutSkirtTransText.text = GText.Get(210154);
        OutSkirtClickCloseText.text = GText.Get(160696);
        NoTownWarriorText.text = GText.ColorText(GText.Get(21476), GColor.Game_Color_21);
        NoOutSkirtWarriorText.text = GText.ColorText(GText.Get(160697), GColor.Game_Color_21);
        // The NPC watcher is registered here rather than in InitMiniMap, so the hide branch there
        // does not unregister it.
        Singleton<NotifyManager>.Inst.Register(this as IWatcher<sNpcNotify>);
    }

    private void ReturnWorldTownImg(GameObject img)
    {
        mWorldMapImgPool.Store(img);
    }

    private void ReturnWorldTownHint(GameObject hint)
    {
        mWorldMapHintPool.Store(hint);
    }

    private void ReturnWorldTownBtn(GameObject Btn)
    {
        mWorldMapBtnPool.Store(Btn);
    }

    private void ReturnWorldTownAttackCity(GameObject city)
    {
        mWorldMapAttackCityPool.Store(city);
    }

    /// <summary>
    /// A null component is ignored. Otherwise it is unlocked first, then each non-null piece goes
    /// back to its own pool, and the component goes to its pool last.
    /// </summary>
    public void ReturnWorldTownComponent(WorldMapTownComponent wmt)
    {
        if (wmt == null)
        {
            return;
        }
        wmt.UnLock();
        if (wmt.maplock != null)
        {
            ReturnWorldTownImg(wmt.maplock.gameObject);
        }
        
        if (wmt.Btn != null)
        {
            ReturnWorldTownBtn(wmt.Btn.gameObject);
        }
        
        if (wmt.maphint != null)
        {
            ReturnWorldTownHint(wmt.maphint.gameObject);
        }
        if (wmt.attackCity != null)
        {
            ReturnWorldTownAttackCity(wmt.attackCity.gameObject);
        }
        mWorldMapComponentPool.Store(wmt);
    }

    public void ReturnLocalTownImg(GameObject img)
    {
        TownImgPool.Store(img);
    }

    public void ReturnLocalOutSkirtImg(GameObject img)
    {
        OutSkirtImgPool.Store(img);
    }

    public void ReturnLocalComponentOutSkirt(LocalMapComponent lmt)
    {
        mLocalMapComponentOutSkirtPool.Store(lmt);
    }

    public void ReturnLocalComponentTown(LocalMapComponent lmt)
    {
        mLocalMapComponentTownPool.Store(lmt);
    }

    #region 按钮回调
    /// <summary>
    /// Both callbacks pass the slot index straight to WorldMapSys, so slot order must match its
    /// warrior order.
    /// </summary>
    public void OnSelectTownWarrior(int index)
    {  
         Singleton<WorldMapSys>.Inst.OnSelectTownWarrior(index);
    }
    public void OnSelectOutSkirtWarrior(int index)
    {
        Singleton<WorldMapSys>.Inst.OnSelectOutSkirtWarrior(index);
    }
    #endregion

    #region 通知 NpcStateChange
    /// <summary>
    /// A sceneIndex of 0 is ignored. The list follows the current scene kind, and any kind other
    /// than Town uses the outskirt list. The first match on both npckind and index gets the new
    /// data; if its sprite name becomes empty, the marker is cleared and removed. The scroll count
    /// is reset at the end in every case that gets that far.
    /// </summary>
    public void OnStateChange(sNpcNotify state)
    {
        bool IsFound = false;
        if (state.sceneIndex == 0)
        {
            return;
        }
        List<LocalMapComponent> mMapComponentList;
        if (mCurrentSceneKind == EScene.Town)
        {
            mMapComponentList = mLocalMapTownList;
        }
        else
        {
            mMapComponentList = mLocalMapOutSkirtList;
        }

        if (mMapComponentList == null)
        {
            return;
        }
        if (mMapComponentList.Count > 0)
        {
            // Walking backwards lets RemoveAt run without skipping entries, and the loop stops
            // after the first match.
            for (int i = mMapComponentList.Count - 1; i >= 0; --i)
            {
                if (mMapComponentList[i].Npckind == state.npckind && mMapComponentList[i].index == state.sceneIndex)
                {
                    mMapComponentList[i].ChangeData(state);
                    IsFound = true;
                    if (mMapComponentList[i].SpriteName == string.Empty)
                    {
                        mMapComponentList[i].Clear();
                        mMapComponentList.RemoveAt(i);
                    }
                    break;
                }
            }
        }
        // An NPC that becomes active without an existing marker gets one. The blockSize offset is
        // passed only for outskirts, and towns use zero like LoadTownNpcImg.
        if (!IsFound && state.isActive)
        {
            sMapNpc npc = MonoSingleton<NpcManager>.Inst.GetLocalMapNpc(state.sceneIndex);
            if (npc.spriteName != string.Empty)
            {
                LocalMapComponent comp = CreateLocalMapComponent(npc, mCurrentSceneKind, mCurrentSceneKind == EScene.Town ? Vector2.zero : new Vector2(mblockSize, mblockSize));
                mMapComponentList.Add(comp);
            }
        }
        SetScroll(mMapComponentList.Count);
        mMapComponentList = null;
    }

    #endregion

    #region 场景状态变化
    /// <summary>
    /// Entering a battle or an event, or leaving the scene, sends the UI back to the main screen;
    /// other states are ignored.
    /// </summary>
    public void OnStateChange(ESceneStatus state)
    {
        if (state == ESceneStatus.EnterBattle)
        {
            MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        }
        else if (state == ESceneStatus.EnterEvent)
        {
            MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        }
        else if (state == ESceneStatus.ExitScene)
        {
            MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        }
    }
    #endregion

    public InfiniteScrollSys ScrollSys;
    public Text VendorText;
    public Text mPkMapText;
    public Text mPeaceMapText;
    public GameObject mPKMapObj;
    public GameObject mPeaceMapObj;
    
    public Image TownSelectEffect;
    public RectTransform TownRootRect;
    public RectTransform TownMapRect;
    /// <summary>
    /// =UI長度 / 200
    /// </summary>
    public float resolution;
    public RawImage localImg;

    public Image playerArrow_Town;

    public GameObject TownImgOri;
    public GameObject OutSkirtImgOri;
    public GameObject WorldMapImgOri;

    public GameObject WorldMapTextureRoot;

    public GameObject WorldMapHintOri;
    public GameObject WorldMapHintRoot;
    public GameObject WorldMapBtnOri;
    public GameObject WorldMapBtnRoot;
    public GameObject WorldMapAttackCityRoot;
    public RectTransform WorldMapAttackCityOri;

    public GameObject LocalMapGroup;
    /// <summary>
    /// Set only by LoadOutSkirt from the template width and still zero before that; town loading
    /// does not change it.
    /// </summary>
    private float mblockSize;
    private Vector2 mTempPos;
    /// <summary>
    /// 当前场景类型
    /// </summary>
    public EScene mCurrentSceneKind;
    public RectTransform TownPanelRect;
    public Image OutSkirtSelectEffect;
    public RectTransform OutSkirtMapRect;
    public RectTransform mBlockPanelRect;
    public RectTransform mBlockRootRect;
    public RectTransform mLocalmapBlockRect;
    /// <summary>
    /// Holds the MAX_BLOCK_SIZE block images cloned in OnLoadComplete. LoadOutSkirt reuses them by
    /// slot rather than creating new ones.
    /// </summary>
    private List<RawImage> mCurrentBlockImgList;
    /// <summary>
    /// 场景缩小比例
    /// </summary>
    /// 
    private float mOutSkirtResolution;
    /// <summary>
    /// A value of zero means unset to SetOutSkirtPosition. Only the max bound feeds
    /// ReSetBlockPanelSize.
    /// </summary>
    private Vector2 minBlockPosition_Local;
    private Vector2 maxBlockPosition_Local;
    public GameObjectPool OutSkirtImgPool;
    public Image playerArrow_OutSkirt;
    ObjectPool<LocalMapComponent> mLocalMapComponentOutSkirtPool;
    ObjectPool<LocalMapComponent> mLocalMapComponentTownPool;
    private List<LocalMapComponent> mLocalMapOutSkirtList;
    private List<LocalMapComponent> mLocalMapTownList;
    public GameObjectPool TownImgPool;

    /// <summary>
    /// 刷新幻电神图标
    /// </summary>
    public void RefreshWarrior()
    {
        Singleton<WorldMapSys>.Inst.RefreshPubWarrior();
    }
    /// <summary>
    /// 传送场景
    /// </summary>
    public void TeleportScene()
    {
         Singleton<WorldMapSys>.Inst.OnTeleportScene();
    }

    /// <summary>
    /// Both helpers jump the list to a row first and then refresh, so the refresh draws from the
    /// new position.
    /// </summary>
    public void ScrollReFreshData()
    {
        ScrollSys.MoveToSomeOneForOneUnit(0);
        ScrollSys.RefreshData();
    }

    public void ScrollMoveToSomeOne(int someOne)
    {
        ScrollSys.MoveToSomeOneForOneUnit(someOne);
        ScrollSys.RefreshData();
    }

    /// <summary>
    /// Does nothing while the component is inactive or in world mode. That is why SwitchToLocal
    /// calls it again after changing the mode.
    /// </summary>
    private void SetScroll(int Count)
    {
        if(isActiveAndEnabled == false)
        {
            return;
        }
        if(Singleton<LocalMapSys>.Inst.CurrentMapAssit == EMapAssist.EM_Local)
        {
            ScrollSys.CommonExpand(Count);
            ScrollSys.MoveToSomeOneForOneUnit(0);
            ScrollSys.RefreshData();
        }
    }

    /// <summary>
    /// Returns null when the index is past the end of the current list or the scene kind is neither
    /// Town nor Outskirt. Callers must pass a non-negative index.
    /// </summary>
    public LocalMapComponent GetLocalMapComponent(int index)
    {
        switch (mCurrentSceneKind)
        {
            case EScene.Town:
                if(mLocalMapTownList.Count > index)
                    return mLocalMapTownList[index];
                break;
            case EScene.Outskirt:
                if(mLocalMapOutSkirtList.Count > index)
                    return mLocalMapOutSkirtList[index];
                break;
        }
        return null;
    }

    /// <summary>
    /// The highlight for the current scene kind is placed at uiPos first, then the player is sent
    /// toward the NPC given by kind and sceneIndex in the current scene.
    /// </summary>
    public void OnClickVendorList(byte kind, ushort sceneIndex, Vector2 uiPos)
    {
        if (mCurrentSceneKind == EScene.Town)
        {
            TownSelectEffect.rectTransform.anchoredPosition = uiPos;
            TownSelectEffect.gameObject.SetActive(true);
        }
        else
        {
            OutSkirtSelectEffect.rectTransform.anchoredPosition = uiPos;
            OutSkirtSelectEffect.gameObject.SetActive(true);
        }
        Singleton<GPlayerData>.Inst.MoveToTarget(MonoSingleton<SceneSys>.Inst.SceneID, 0.0f, 0.0f, kind, sceneIndex, 2.5f, null, true,0);
    }
    public void OnClickUnderButton()
    {
        TownWarriorRect.gameObject.SetActive(false);
        OutSkirtWarriorRect.gameObject.SetActive(false);
    }


    /// <summary>
    /// Any running bob is killed before the head moves, so a new loop never starts from a point an
    /// old tween is still animating. state.index must be a valid position in mWorldMapTownList. A
    /// locked town hides the head and both warrior panels; an unlocked town shows its town or
    /// outskirt panel, and outskirts also show a level-range line.
    /// </summary>
    public void OnStateChange(WorldMapNotifyEvent state)
    {
        ClearPlayerHead();
        PlayerHeadRect.anchoredPosition = state.PlayerPos;
        TownMask.rectTransform.SetAsLastSibling();
        WorldMapTownComponent comp = mWorldMapTownList[state.index];
        if (state.isLock)
        {
            PlayerHeadRect.gameObject.SetActive(false);
            TownWarriorRect.gameObject.SetActive(false);
            OutSkirtWarriorRect.gameObject.SetActive(false);
            comp.Lock();
        }
        else
        {
            PlayerHeadRect.gameObject.SetActive(true);
            comp.UnLock();

            sSceneType ScendeData = state.SceneData;
            if (ScendeData.isTown())
            {
                WarriorLocateLevel.gameObject.SetActive(false);
                ShowTownWarrior(state.ShowWarrior, state.PlayerPos, state.TownData.PubNo);
            }
            else
            {
                WarriorLocateLevel.text = string.Format(GText.Get(21031), state.TownData.minLevel, state.TownData.maxLevel);
                WarriorLocateLevel.gameObject.SetActive(true);
                ShowOutSkirtWarrior(state.ShowWarrior, ScendeData, state.PlayerPos);
            }
        }
        // Centering and the new bob run for locked towns too. Both read PlayerHeadRect after it
        // was moved to state.PlayerPos.
        AdjustWorldMapPosition();
        UpdatePlayerHead();
    }
}
