/*
 * Decides when the player's position triggers a random land-mine battle. UpdateRate takes the
 * player's coordinates, skips when monsters are off or an event is running, looks up the block's
 * mine data, and then needs a cooldown counter and a roll-interval counter to fill before rolling
 * against the block's Rate. Both counters advance by a fixed step per call, not by real time. A
 * successful roll sends the battle request and restarts the cooldown.
 */
using UnityEngine;
using MyIails;


public class LandMineManager : Singleton<LandMineManager>
{
    /// <summary>
    /// Added per call, e.g. the 4.0 cooldown takes about 40 eligible calls after a battle before
    /// rolls resume.
    /// </summary>
    private const float FixedUpateTime = 0.1f;
    private const float RandomTimeSeconds = 1.0f;
    private const float NextBattleTime = 4.0f;

    float randomTime;
    float nextBattleTime;

    protected override void Init()
    {
        base.Init();
        randomTime = 0;
        nextBattleTime = NextBattleTime;
    }

    public sLandMine Current { get; set; }

    public void UpdateRate(float x, float y)
    {
        if (Singleton<GPlayerData>.Inst.isNoMonster)
        {
            return;
        }

        if( Singleton<TSM_EventManager>.Inst.InEvent )
        {
            return;
        }

        Current = GetCurrenMineBlock(x, y);
        // Block 0 means no mine here; the counters do not advance.
        if( Current.BlockNo == 0)
        {
            return;
        }

        // The cooldown is checked first, so the roll interval only advances once the cooldown has
        // filled.
        if(!isNextBattleTime())
        {
            return;
        }

        if(!isRandomTime())
        {
            return;
        }

        // Random.Range(0, 100) on ints returns 0–99, so Rate 30 succeeds on 31 of 100 rolls, Rate
        // 100 always succeeds and Rate 0 still succeeds on a roll of 0.
        if(Current.Rate >= Random.Range(0, 100 ) )
        {
            //호출
            SendLandMineBattle();
            nextBattleTime = 0;
            D.log("EnterLandMineBattle");   
        }
        else
        {
            D.log("Fail Rate");
        }
    }


    void SendLandMineBattle()
    {

        // If a simple battle request is already pending, nothing is sent, but the caller still
        // restarts the cooldown.
        if (MonoSingleton<BattleSys>.Inst.isSendSimpleBattle) return;

        Singleton<NotifyManager>.Inst.Notify(ESimpleBattleNotify.LandMine);
        GSocket.SendMsg(2, 22, true);
    }

    bool isRandomTime()
    {
        if(randomTime >= RandomTimeSeconds)
        {
            randomTime = 0;
            return true;
        }
        randomTime += FixedUpateTime;

        return false;
    }

    bool isNextBattleTime()
    {
        if(nextBattleTime >= NextBattleTime)
        {
            return true;
        }
        nextBattleTime += FixedUpateTime;

        return false;
    }

    /// <summary>
    /// 현재 좌표의 지뢰를 가져온다.
    /// </summary>
    sLandMine GetCurrenMineBlock(float x, float y)
    {
        ushort BlockNo = GFunction.GetBlockNo(x, y);
        
        if( BlockNo > 0 )
        {
            return Singleton<GData>.Inst.GetLandMine(
                MonoSingleton<SceneSys>.Inst.SceneID,BlockNo);
        }

        // A default record has BlockNo 0, which UpdateRate treats as no mine.
        return new sLandMine();
    }




}
