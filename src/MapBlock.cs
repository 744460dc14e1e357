/*
 * Turns a terrain block into a 45-unit cubic trigger. As the self player crosses blocks, it
 * updates MergeTerrainSys's current and last block numbers, building the neighbours on entry and
 * pruning distant blocks on exit.
 */
using UnityEngine;
public class MapBlock : MonoBehaviourEx
{
    public ushort mMapBlockNo;

    public ushort MapBlockNo
    {
        get
        {
            return mMapBlockNo;
        }
        set
        {
            mMapBlockNo = value;
        }
    }

    private void Start()
    {

        base.gameObject.tag = "Terrain";
        BoxCollider boxCollider = base.gameObject.AddComponent<BoxCollider>();
        boxCollider.center = Vector3.zero;
        // 45 matches the cell size MergeTerrainSys uses, so the trigger covers the block's cell
        // around its centred origin.
        boxCollider.size = new Vector3(45f, 45f, 45f);
        boxCollider.isTrigger = true;
    }
    private void OnTriggerEnter(Collider MyPlayer)
    {
        if (MyPlayer.tag == "TR_SELFPLAYER")
        {
            D.log("OnTriggerEnter : " + this.mMapBlockNo);

            // Entering the block that is already current does nothing, so overlapping triggers do
            // not rebuild the neighbours twice.
            if (Singleton<MergeTerrainSys>.Inst.CurrentBlockNo != this.mMapBlockNo)
            {
                //记录上一个Block
                Singleton<MergeTerrainSys>.Inst.LastBlockNo = Singleton<MergeTerrainSys>.Inst.CurrentBlockNo;
                Singleton<MergeTerrainSys>.Inst.CurrentBlockNo = this.mMapBlockNo;
                Singleton<MergeTerrainSys>.Inst.BuildAroundMapBlock(MonoSingleton<SceneSys>.Inst.SceneInfo, this.mMapBlockNo);
            }
        }
    }

    private void OnTriggerExit(Collider MyPlayer)
    {
        if (MyPlayer.tag == "TR_SELFPLAYER")
        {
            D.log("OnTriggerExit : " + this.mMapBlockNo);

            // Leaving the previous block after entering a new one prunes to the new centre's 3x3
            // area. Leaving any other block restores the previous block as current.
            if (Singleton<MergeTerrainSys>.Inst.LastBlockNo == this.mMapBlockNo)
            {
                Singleton<MergeTerrainSys>.Inst.DeleteNoNeedBlockAy(Singleton<MergeTerrainSys>.Inst.CurrentBlockNo);
            }
            else
            {
                Singleton<MergeTerrainSys>.Inst.CurrentBlockNo = Singleton<MergeTerrainSys>.Inst.LastBlockNo;
            }
        }
    }


}
