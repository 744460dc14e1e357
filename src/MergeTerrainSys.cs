/*
 * Builds and recycles terrain blocks for field and battle scenes from pooled block, collider and
 * effect objects. Field blocks sit on a grid of 45-unit cells, addressed as x*100+z with x and z
 * from 1 to 18. InitScene loads the scene info, builds the player's block with its 3x3
 * neighbourhood, then spawns scene objects; MapBlock triggers later call BuildAroundMapBlock and
 * DeleteNoNeedBlockAy as the player moves. Loaded field blocks live in mUseBlockDic, three battle
 * blocks live in mBattleBlockAy, and Clear returns all of them to the pools. Init must run first,
 * since it creates the pools and root objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ResourceManagement;

/// <summary>
/// 地形合并系统
/// </summary>
public class MergeTerrainSys : Singleton<MergeTerrainSys>
{
    // 对象池初始化大小
    private const int INIT_BLOCKPOOL_NUM = 30;
    private const int INIT_BLOCKCOLLIDERPOOL_NUM = 100;
    private const int INIT_BLOCKEFFECTPOOL_NUM = 10;

    // Block
    private GameObject mEmptyBlock;
    private GameObject mBlockRoot;
    private MonoBehaviourPool<BlockController> mBlockPool;

    // BlockCollider
    private GameObject mEmptyBlockCollider;
    private GameObject mBlockColliderRoot;
    private MonoBehaviourPool<BlockColliderController> mBlockColliderPool;

    // BlockEffect
    private GameObject mEmptyBlockEffect;
    private GameObject mBlockEffectRoot;
    private MonoBehaviourPool<BlockEffectController> mBlockEffectPool;

    //场景对象
    private GameObject mSceneObjRoot;

    // 当前Block
    private ushort mCurrentBlockNo;
    public ushort CurrentBlockNo
    {
        get
        {
            return mCurrentBlockNo;
        }
        set
        {
            mCurrentBlockNo = value;
        }
    }

    //上一个Block块
    private ushort mLastBlockNo;
    public ushort LastBlockNo
    {
        get
        {
            return mLastBlockNo;
        }
        set
        {
            mLastBlockNo = value;
        }
    }

    // 已使用Block数组索引
    private Dictionary<ushort, BlockController> mUseBlockDic = new Dictionary<ushort, BlockController>();
    public Dictionary<ushort, BlockController> UseBlockDic
    {
        get
        {
            return mUseBlockDic;
        }
    }

    // 战斗Block数组
    private BlockController[] mBattleBlockAy = new BlockController[3];

    // 场景对象列表
    private List<GameObject> SceneObjlist = new List<GameObject>();

    // 是否活动
    private bool mIsActive;
    public bool IsActive
    {
        get
        {
            return mIsActive;
        }
        set
        {
            mIsActive = value;
        }
    }

    /// <summary>
    /// 创建Block
    /// </summary>
    /// <param name="sceneinfo">对应场景信息</param>
    /// <param name="name">新建脚本名称</param>
    /// <param name="type">类型</param>
    /// <returns>脚本</returns>
    private BlockController CreateBlock(SceneInfo sceneinfo, string name, byte type)
    {
        // Any exception, for example a mesh name with fewer than four underscore-separated parts,
        // is logged with the block name and makes the method return null.
        try
        {
            // 对应场景的信息
            SceneSlot cell = sceneinfo.GetSlot(type);
            // The root block holds the ground mesh with overlay 0. Walls, roads, water, colliders
            // and effects become its children and are listed on it, so ReturnBlock can give each
            // back to its pool.
            BlockController block = mBlockPool.GetObject();
            block.name = name;

            // 地表及其容器
            block.DoStart(cell.vp_mesh, sceneinfo.GetOverlay(0), true);

            int no = 0;

            // 对应墙壁地形、道路地形
            for (int i = 0; i < cell.obj_meshAy.Length; i++)
            {
                BlockController inblock = mBlockPool.GetObject();
                inblock.transform.SetParent(block.transform);

                // The overlay index is the last digit of the fourth underscore-separated part of
                // the mesh name: a part "23" gives 3. A part that does not parse gives 0, because
                // TryParse sets its out value to 0 on failure.
                string[] co1 = cell.obj_meshAy[i].name.Split('_');
                if (Int32.TryParse(co1[3], out no))
                {
                    no %= 10;
                }

                inblock.DoStart(cell.obj_meshAy[i], sceneinfo.GetOverlay((byte)no), false);
                block.ObjList.Add(inblock);
            }

            if (cell.wat_mesh != null)
            {
                block.Water = mBlockPool.GetObject();
                block.Water.transform.SetParent(block.transform);
                block.Water.DoStart(cell.wat_mesh, sceneinfo.GetOverlay(INIT_BLOCKCOLLIDERPOOL_NUM), false);
            }

            // Colliders are read index by index from isTerrainAy, posAy, rotAy and scaleAy, so
            // those arrays must be at least as long as isTerrainAy.
            for (int i = 0; i < cell.isTerrainAy.Length; i++)
            {
                BlockColliderController blockcol = mBlockColliderPool.GetObject();
                blockcol.transform.SetParent(block.gameObject.transform);
                blockcol.SetInfo(cell.isTerrainAy[i], cell.posAy[i], cell.rotAy[i], cell.scaleAy[i]);
                block.ColliderList.Add(blockcol);
            }

            // Effects likewise read es_posAy, es_rotAy and es_scaleAy at each index of es_NameAy.
            for (int i = 0; i < cell.es_NameAy.Length; i++)
            {
                BlockEffectController blockeffect = mBlockEffectPool.GetObject();
                blockeffect.transform.SetParent(block.gameObject.transform);
                blockeffect.DoStart(cell.es_NameAy[i], cell.es_posAy[i], cell.es_rotAy[i], cell.es_scaleAy[i]);
                block.EffectList.Add(blockeffect);
            }
            return block;
        }
        catch
        {
            D.error("Error : " + name);

            return null;
        }
    }

    /// <summary>
    /// 销毁Block
    /// </summary>
    /// <param name="block">脚本</param>
    private void ReturnBlock(BlockController block)
    {
        // Null or destroyed blocks are ignored through Unity's bool conversion, so Clear can pass
        // empty battle slots.
        if (!block)
        {
            return;
        }

        List<BlockController> objList = block.ObjList;
        List<BlockColliderController> colList = block.ColliderList;
        List<BlockEffectController> effectList = block.EffectList;

        // 回收水面
        if (block.Water)
        {
            // Children go back to their pools first and the root block last.
            mBlockPool.PoolObject(block.Water);
        }

        // 回收墙壁、道路等
        for (int i = 0; i < objList.Count; i++)
        {
            mBlockPool.PoolObject(objList[i]);
        }

        // 回收对应地形脚本
        for (int i = 0; i < colList.Count; i++)
        {
            mBlockColliderPool.PoolObject(colList[i]);
        }

        // 回收对应特效脚本
        for (int i = 0; i < effectList.Count; i++)
        {
            mBlockEffectPool.PoolObject(effectList[i]);
        }

        // 最后回收
        mBlockPool.PoolObject(block);
    }

    // 构建战斗地图
    private void BuildBattleBlock(SceneInfo sceneInfo, bool reset)
    {
        // With reset false, an existing battle block is kept and only hidden. With reset true, or
        // for an empty slot, any old block is returned and a fresh one named BattleBlock_1 to
        // BattleBlock_3 is created, placed at the origin and hidden.
        for (int blockno = 0; blockno < mBattleBlockAy.Length; blockno++)
        {
            if (mBattleBlockAy[blockno])
            {
                if (!reset)
                {
                    mBattleBlockAy[blockno].gameObject.SetActive(false);
                    continue;
                }
                ReturnBlock(mBattleBlockAy[blockno]);
            }
            BlockController block = CreateBlock(sceneInfo, string.Format("BattleBlock_{0}", blockno + 1), 99);
            block.transform.position = Vector3.zero;
            mBattleBlockAy[blockno] = block;
            mBattleBlockAy[blockno].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 构建地形块
    /// </summary>
    /// <param name="sceneInfo">地形信息</param>
    /// <param name="noX">X方向的数量</param>
    /// <param name="noZ">Z方向的数量</param>
    private void BuildMapBlock(SceneInfo sceneInfo, byte noX, byte noZ, bool isTown = false)
    {
        Vector3 pos = Vector3.zero;
        // The grid number noX*100+noZ, for example (3,2) giving 302, is looked up in GData. A
        // BlockNo of 0, or a block already loaded, stops here, so repeated calls over the same
        // area cost only a lookup.
        sMapBlockType block = Singleton<GData>.Inst.GetMapBlockData((ushort)(noX * 100 + noZ));
        if (block.BlockNo == 0 || mUseBlockDic.ContainsKey(block.BlockNo))
            return;

        BlockController blockCon = CreateBlock(sceneInfo, block.BlockNo.ToString(), block.PrefabKind);

        // 非城镇地形相加后再赋值
        if (!isTown)
        {
            // Cell centres: (3,2) gives (112.5, 0, 67.5). Town blocks stay at the origin and get
            // no MapBlock, so no trigger-driven loading happens in towns.
            pos = new Vector3((noX - 1) * 45f + 22.5f, 0f, (noZ - 1) * 45f + 22.5f);
            MapBlock addScript = CommonTool.AddMissingComponent<MapBlock>(blockCon.gameObject);
            addScript.MapBlockNo = block.BlockNo;
        }

        blockCon.transform.position = pos;
        mUseBlockDic.Add(block.BlockNo, blockCon);
    }

    /// <summary>
    /// 构建当前地形块
    /// </summary>
    /// <param name="sceneInfo">地形信息</param>
    /// <param name="pos">主角坐标</param>
    public void BuildCurrentMapBlock(SceneInfo sceneInfo, Vector3 pos)
    {
        bool isTown = MonoSingleton<SceneSys>.Inst.SceneKind == EScene.Town;
        // 编号计算方式:(当前位置/地图块大小+1)
        byte noX = isTown ? (byte)1 : (byte)(pos.x / 45 + 1);
        byte noZ = isTown ? (byte)1 : (byte)(pos.z / 45 + 1);

        BuildCurrentMapBlock(sceneInfo, noX, noZ, isTown);
    }

    /// <summary>
    /// 构建当前地形块
    /// </summary>
    /// <param name="sceneInfo">地形信息</param>
    /// <param name="x">x方向位置</param>
    /// <param name="z">z方向位置</param>
    private void BuildCurrentMapBlock(SceneInfo sceneInfo, byte x, byte z, bool isTown)
    {
        // A grid number missing from GData's block list leaves the current block number and the
        // loaded blocks unchanged.
        if (Singleton<GData>.Inst.GetMapBlockList().ContainsKey((ushort)(x * 100 + z)))
        {
            mCurrentBlockNo = (ushort)(x * 100 + z);
            BuildMapBlock(sceneInfo, x, z, isTown);

            // Neighbours are built only outside towns.
            if (!isTown)
                BuildAroundMapBlock(sceneInfo, mCurrentBlockNo);
        }
    }

    /// <summary>
    /// 构建周围相邻块
    /// </summary>
    /// <param name="centerBlock">中心块编号</param>
    public void BuildAroundMapBlock(SceneInfo sceneInfo, ushort centerBlock)
    {
        // Visits the 3x3 cells around the centre, clipped to 1..18: centre 101 visits only (1,1),
        // (1,2), (2,1) and (2,2). Each cell goes through BuildMapBlock, which skips blocks already
        // loaded.
        for (int i = (int)(centerBlock / 100) - 1; i <= (int)(centerBlock / 100) + 1; i++)
        {
            for (int j = (int)(centerBlock % 100) - 1; j <= (int)(centerBlock % 100) + 1; j++)
            {
                if ((i < 1 || j < 1) || (i > 18 || j > 18))
                    continue;

                BuildMapBlock(sceneInfo, (byte)i, (byte)j);
            }
        }
    }

    /// <summary>
    /// 删除不需要的地形块
    /// </summary>
    /// <param name="centerBlock">中心块编号</param>
    public void DeleteNoNeedBlockAy(ushort centerBlock)
    {
        ushort k = 0;

        BlockController block = null;

        // needBlock collects the BlockNo values of already loaded blocks inside the centre's
        // clipped 3x3 area; every other loaded block is returned below.
        List<ushort> needBlock = new List<ushort>();
        for (int i = (int)(centerBlock / 100) - 1; i <= (int)(centerBlock / 100) + 1; i++)
        {
            for (int j = (int)(centerBlock % 100) - 1; j <= (int)(centerBlock % 100) + 1; j++)
            {
                if ((i < 1 || j < 1) || (i > 18 || j > 18))
                    continue;

                k = Singleton<GData>.Inst.GetMapBlockData((ushort)(i * 100 + j)).BlockNo;
                if (k != 0 && mUseBlockDic.ContainsKey(k))
                    needBlock.Add(k);
            }
        }

        // 删除不在编集合内的地形块
        ushort[] blockKeyAy = new ushort[mUseBlockDic.Count];
        // Keys are copied first because a Dictionary cannot be modified while its key collection
        // is enumerated.
        mUseBlockDic.Keys.CopyTo(blockKeyAy, 0);
        for (int i = 0; i < blockKeyAy.Length; i++)
        {
            if (needBlock.IndexOf(blockKeyAy[i]) < 0)
            {
                if (mUseBlockDic.TryGetValue(blockKeyAy[i], out block))
                {
                    ReturnBlock(block);
                    mUseBlockDic.Remove(blockKeyAy[i]);
                }
            }
        }
    }

    public GameObject[] GetBattleBlock()
    {
        GameObject[] blockObj = new GameObject[mBattleBlockAy.Length];
        for (int i = 0; i < blockObj.Length; i++)
        {
            // Requires BuildBattleBlock to have filled all three slots.
            blockObj[i] = mBattleBlockAy[i].gameObject;
        }
        return blockObj;
    }

    /// <summary>
    /// 判断该位置地形是否在地形块中
    /// 为方便处理,博起来结果看 实际效果使用位置
    /// </summary>
    /// <param name="pos">角色地形位置</param>
    /// <returns>结果</returns>
    public bool CheckInBlock(Vector3 pos)
    {
        // True only when the number GFunction.GetBlockNo gives for x and z is a loaded key.
        ushort blockorder = GFunction.GetBlockNo(pos.x, pos.z);

        return mUseBlockDic.ContainsKey(blockorder);
    }

    /// <summary>
    /// 获取角色当前位置对应的Block信息
    /// </summary>
    /// <param name="no">角色当前位置的Block号</param>
    /// <returns>当前使用的Block信息</returns>
    public BlockController GetBlock(ushort no)
    {
        // Returns null for block numbers that are not loaded.
        if (UseBlockDic.ContainsKey(no))
        {
            return UseBlockDic[no];
        }
        return null;
    }

    /// <summary>
    /// 初始化场景对象
    /// </summary>
    public void InitSceneObj()
    {
        Dictionary<ushort, sSceneObjType>.Enumerator sceneObjs = Singleton<GData>.Inst.GetSceneObjList().GetEnumerator();

        while (sceneObjs.MoveNext())
        {
            // Appearances with showID 0 are logged and skipped. The others are handed to
            // CombineBodySys with AddSceneObj as the callback that receives the model.
            Appearance appear = new Appearance(0, 0, Singleton<GData>.Inst.GetSimpleAppearanceData(sceneObjs.Current.Value.PrefabID));

            if (appear.showID!=0)
            {
                Singleton<CombineBodySys>.Inst.CreatCompleteBody<sSceneObjType>(appear, sceneObjs.Current.Value, this.AddSceneObj);
            }
            else
            {
                Debug.LogWarning("CreatSceneObj Error ItemID : " + sceneObjs.Current.Value.ID);
            }
        }
    }

    public void AddSceneObj(UnityEngine.Object model, sSceneObjType data)
    {
        if(model!=null)
        {
            GameObject go = GameObject.Instantiate(model) as GameObject;
            go.transform.SetParent(mSceneObjRoot.transform);
            go.gameObject.SetActive(true);
            // TransformData stores thousandths: entry 0 is position, entry 1 Euler rotation in
            // degrees, entry 2 scale. An X of 1500 gives 1.5.
            go.transform.localPosition = new Vector3(data.TransformData[0].X / 1000f, data.TransformData[0].Y / 1000f, data.TransformData[0].Z / 1000f);
            go.transform.localRotation = Quaternion.Euler(data.TransformData[1].X / 1000f, data.TransformData[1].Y / 1000f, data.TransformData[1].Z / 1000f);
            go.transform.localScale = new Vector3(data.TransformData[2].X / 1000f, data.TransformData[2].Y / 1000f, data.TransformData[2].Z / 1000f);
            go.name = string.Format("SceneObj_{0}", data.ID);
            SceneObjlist.Add(go);
        }
    }

    /// <summary>
    /// 初始化场景
    /// </summary>
    /// <param name="scenedata">场景基本数据</param>
    /// <param name="sceneInfo">地形信息</param>
    public IEnumerator InitScene(sSceneType scenedata, SceneInfo sceneInfo)
    {
        mIsActive = true;

        // Order matters: load the scene info, apply the scene data, then build blocks from
        // GPlayerData's position, since block creation reads slots and overlays from sceneInfo.
        yield return CoroutineMgr.StartCoroutineEx(sceneInfo.Load(scenedata, true)).coroutine;

        sceneInfo.SetInfo(scenedata);

        BuildCurrentMapBlock(sceneInfo, Singleton<GPlayerData>.Inst.Position);

        InitSceneObj();

        // 回收不需要使用的资源 销毁内存 场景加载完成 强制GC
        yield return CoroutineMgr.StartCoroutineEx(RMS.ClearUnUseData()).coroutine;
        GC.Collect();
    }

    /// <summary>
    /// 初始化战斗场景
    /// </summary>
    /// <param name="scenedata">场景基本数据</param>
    /// <param name="sceneInfo">地形信息</param>
    /// <param name="setinfo">是否设置场景信息 (set unless the caller reuses the loaded field scene's info)</param>
    public IEnumerator InitBattleScene(sSceneType scenedata, SceneInfo sceneInfo, bool setinfo = true)
    {
        // Evaluated before Load runs, so it reflects the state sceneInfo held beforehand. A
        // mismatch rebuilds the battle blocks; a match only hides and reuses them.
        bool reset = !sceneInfo.CheckStyle(scenedata.MeshKind, scenedata.TextureKind);

        yield return CoroutineMgr.StartCoroutineEx(sceneInfo.Load(scenedata, false)).coroutine;

        if (setinfo)
        {
            sceneInfo.SetInfo(scenedata);
        }

        BuildBattleBlock(sceneInfo, reset);

        // 回收不需要使用的资源 销毁内存 场景加载完成 强制GC
        yield return CoroutineMgr.StartCoroutineEx(RMS.ClearUnUseData()).coroutine;
        GC.Collect();
    }

    /// <summary>
    /// 清除地形信息
    /// </summary>
    public void Clear()
    {
        BlockController[] blockAy = new BlockController[mUseBlockDic.Count];
        // Values are copied so every block is returned before the dictionary is cleared.
        mUseBlockDic.Values.CopyTo(blockAy, 0);
        for (int i = 0; i < blockAy.Length; i++)
        {
            ReturnBlock(blockAy[i]);
            blockAy[i] = null;
        }
        mUseBlockDic.Clear();

        for (int i = 0; i < mBattleBlockAy.Length; i++)
        {
            ReturnBlock(mBattleBlockAy[i]);
            mBattleBlockAy[i] = null;
        }

        for (int i = 0; i < SceneObjlist.Count; i++)
        {
            GameObject.DestroyImmediate(SceneObjlist[i]);
        }
        SceneObjlist.Clear();

        // The unused-resource cleanup is started but not awaited.
        CoroutineMgr.StartCoroutineEx(RMS.ClearUnUseData());
    }

    protected override void Init()
    {
        mBlockRoot = new GameObject("BlockRoot");
        mBlockRoot.transform.SetParent(MonoSingleton<SceneSys>.Inst.transform);
        mBlockRoot.transform.localPosition = Vector3.zero;
        mBlockRoot.transform.localRotation = Quaternion.identity;
        mBlockRoot.transform.localScale = Vector3.one;

        // Each MakePrefab template is parented under a root and then handed to its pool along with
        // the initial pool size.
        mEmptyBlock = BlockController.MakePrefab();
        mEmptyBlock.transform.SetParent(mBlockRoot.transform);
        mEmptyBlock.transform.localPosition = Vector3.zero;
        mEmptyBlock.transform.localRotation = Quaternion.identity;
        mEmptyBlock.transform.localScale = Vector3.one;

        mBlockPool = new MonoBehaviourPool<BlockController>(mBlockRoot.transform, INIT_BLOCKPOOL_NUM, mEmptyBlock, Vector3.zero, Quaternion.identity);

        mBlockColliderRoot = new GameObject("BlockColliderRoot");
        mBlockColliderRoot.transform.SetParent(MonoSingleton<SceneSys>.Inst.transform);
        mBlockColliderRoot.transform.localPosition = Vector3.zero;
        mBlockColliderRoot.transform.localRotation = Quaternion.identity;
        mBlockColliderRoot.transform.localScale = Vector3.one;

        mEmptyBlockCollider = BlockColliderController.MakePrefab();
        mEmptyBlockCollider.transform.SetParent(mBlockColliderRoot.transform);
        mEmptyBlockCollider.transform.localPosition = Vector3.zero;
        mEmptyBlockCollider.transform.localRotation = Quaternion.identity;
        mEmptyBlockCollider.transform.localScale = Vector3.one;

        mBlockColliderPool = new MonoBehaviourPool<BlockColliderController>(mBlockColliderRoot.transform, INIT_BLOCKCOLLIDERPOOL_NUM, mEmptyBlockCollider, Vector3.zero, Quaternion.identity);

        mBlockEffectRoot = new GameObject("EffectRoot");
        mBlockEffectRoot.transform.SetParent(MonoSingleton<SceneSys>.Inst.transform);
        mBlockEffectRoot.transform.localPosition = Vector3.zero;
        mBlockEffectRoot.transform.localRotation = Quaternion.identity;
        mBlockEffectRoot.transform.localScale = Vector3.one;

        mEmptyBlockEffect = BlockEffectController.MakePrefab();
        mEmptyBlockEffect.transform.SetParent(mBlockColliderRoot.transform);
        mEmptyBlockEffect.transform.localPosition = Vector3.zero;
        mEmptyBlockEffect.transform.localRotation = Quaternion.identity;
        mEmptyBlockEffect.transform.localScale = Vector3.one;

        mBlockEffectPool = new MonoBehaviourPool<BlockEffectController>(mBlockEffectRoot.transform, INIT_BLOCKEFFECTPOOL_NUM, mEmptyBlockEffect, Vector3.zero, Quaternion.identity);

        mSceneObjRoot = new GameObject("SceneObjRoot");
        mSceneObjRoot.transform.SetParent(MonoSingleton<SceneSys>.Inst.transform);
        mSceneObjRoot.transform.localPosition = Vector3.zero;
        mSceneObjRoot.transform.localRotation = Quaternion.identity;
        mSceneObjRoot.transform.localScale = Vector3.one;
    }

    protected override void OnDestroyInst()
    {

    }
}
