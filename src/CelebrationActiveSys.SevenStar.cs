/*
 * Runs three celebration-event panels nested in CelebrationActiveSys, each drawing on the shared
 * mUI088 widget set and talking to the server through ActiveSys. For the seven-star lantern event,
 * SetActiveData caches the event tables, InitData finds the current step and state, and InitUI
 * draws it; Buy sends that step. When the reply arrives, GetRewardValueIdx turns the gold gained
 * into a lantern index, and ServerReceiveUpdate sets the animation timings from it. UpdateTime
 * then drives PlayEffect each frame until the reward shows and the outer system refreshes. The
 * grow-up plan handles prize and VIP purchases, and the VIP-limited shop builds one scrollable
 * entry per store item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyIails;

public partial class CelebrationActiveSys : Singleton<CelebrationActiveSys>, IWatcher<sFixPlayerNotify>
{
    /// <summary>
    /// Lantern event in seven steps: each step costs gold, needs a VIP level, and pays one of seven
    /// amounts that the lanterns light up to in turn.
    /// </summary>
    public class SevenStarUIData : ActUIDataBase
    {
        /// <summary>
        /// Count of steps and of lanterns (sprites 3 to 9); ActNumShow reaching it means every step
        /// is claimed.
        /// </summary>
        const byte ActNumMax = 7;
        /// <summary>
        /// Unlit lantern tint applied by LanternAllColorDark before each draw and each new
        /// animation.
        /// </summary>
        public static readonly Color Color_Dark = new Color32(63, 74, 81, 255);
        #region 狀態判定
        /// <summary>
        /// Set to ACTIVE, POINT or NOTACTIVE by SetActiveData, InitData and UpdateTime.
        /// </summary>
        ActiveState mState;
        public ActiveState state { set { mState = value; } get { return mState; } }
        #endregion
        public ActiveData mActiveData;
        /// <summary>
        /// Per-step gold cost in ValueAy, indexed by the step number held in ActNum.
        /// </summary>
        sActData mActData;
        /// <summary>
        /// Per-step prize table: PrizeID (zero means skipped), PrizeFlag (claimed flag) and Value
        /// (the VIP level needed).
        /// </summary>
        sActPrize mActPrize;
        /// <summary>
        /// Prize set of the current step; its first six PrizeID fields are used as the amounts
        /// written on lanterns two to seven.
        /// </summary>
        sActPrize GetReward;
        /// <summary>
        /// Event window; both bounds are exclusive in the checks in InitData and UpdateTime.
        /// </summary>
        DateTime ActStart, ActEnd;
        /// <summary>
        /// True outside the event window; Buy refuses to send while it is set.
        /// </summary>
        bool ActionEnd;
        /// <summary>
        /// Gates PlayEffect; set by ServerReceiveUpdate and cleared when the animation ends or the
        /// panel closes.
        /// </summary>
        bool effectShow;
        /// <summary>
        /// Picks the final firework: 0 plays effect 44 on the won lantern, 1 plays effect 45 on the
        /// lantern after it.
        /// </summary>
        byte Effectstatus;

        //狀態改變獲得第幾次
        byte ActNum;
        //第幾次顯示
        int ActNumShow;

        /// <summary>
        /// Stays true in InitData only while no unclaimed step has been found, so true afterwards
        /// means every step is done.
        /// </summary>
        bool Refresh;

        /// <summary>
        /// Gold left after paying the step cost, set in Buy, so the later difference counts only
        /// the winnings.
        /// </summary>
        uint OldGoldMoney;
        /// <summary>
        /// Winnings worked out in GetRewardValueIdx and shown by ShowReward.
        /// </summary>
        uint getMoney;
        /// <summary>
        /// Offset of the won lantern in GetRewardValue, 0 to 6; ServerReceiveUpdate adds 3 to get
        /// its sprite number.
        /// </summary>
        uint RewardIndex;

        //跑馬燈時間
        float RunTimer;
        //停止時間
        float StopTimer;
        //等待時間
        float waitTime;
        //煙火效果時間
        float getrewardTime;
        
        //後面兩片煙火效果起始時間
        float LastEffectStartTime;
        /// <summary>
        /// Run time after which the repeating firework sound stops; it is always 4 seconds past
        /// LastEffectStartTime.
        /// </summary>
        float LastEffectEndTime;
        /// <summary>
        /// Makes ShowReward fire once per animation.
        /// </summary>
        bool getrewardBool;
        bool LastEffectStartBool;
        bool LastEffectEndBool;

        // 放煙火時的音效  
        // 功能：每隔1秒播放一次音效，至音效結束不再播
        float AudioTime;
        /// <summary>
        /// Allows one play of sound 1051 and is re-armed every second by PlayEffect.
        /// </summary>
        bool AudioLoop;

        //紀錄獲得的值
        List<uint> GetRewardValue = new List<uint>(7);
        #region 煙火效果
        /// <summary>
        /// Scales for effect 44, indexed by lantern sprite number minus 3.
        /// </summary>
        Vector3[] effect44_scale = new Vector3[7] { new Vector3(1f, 1f), new Vector3(1f, 1f), new Vector3(1f, 1f), new Vector3(1f, 1f), new Vector3(1f, 1f), new Vector3(1f, 1f), new Vector3(1f, 1f) };
        /// <summary>
        /// Scales for effects 45 and 46, indexed by sprite number minus 3; the first four lanterns
        /// get a smaller value.
        /// </summary>
        Vector3[] effect_scale = new Vector3[7] { new Vector3(-0.3f, -0.3f), new Vector3(-0.3f, -0.3f), new Vector3(-0.3f, -0.3f), new Vector3(-0.3f, -0.3f), new Vector3(0, 0), new Vector3(0, 0), new Vector3(0, 0) };
        /// <summary>
        /// Effects playing now, in the order SetEffectInfo started them since the last
        /// ClearAllEffect; EffectAfter and ClearAllEffect return them to EffectSys.
        /// </summary>
        List<EffectData> mEffectDataList = new List<EffectData>();
        /// <summary>
        /// Links each effect started through SetEffectInfo to its info.
        /// </summary>
        Dictionary<EffectData, EffectInfo> mEffectDataDy = new Dictionary<EffectData, EffectInfo>();
        /// <summary>
        /// Keyed by lantern sprite number 3 to 9; true means that lantern's effect has not started
        /// in the current run.
        /// </summary>
        Dictionary<int, bool> mEffectStartDy = new Dictionary<int, bool>();
        /// <summary>
        /// 用來約束煙火效果顯示哪一個，照理顯示數值少的
        /// 特殊情況1與2是前幾片開始的煙火與後兩片最後結束的
        /// </summary>
        ushort MaxNumSpr = 3;
        //用來跑跳動煙火數量的
        ushort NowNumSpr = 3;

        /// <summary>
        /// Details of one started effect: Index is its slot in mEffectDataList and SprNum is the
        /// lantern sprite it plays on.
        /// </summary>
        class EffectInfo
        {
            public int Index;
            public int EffectID;
            public int SprNum;
            public float TimeEmd;
        }
        #endregion
        #region 狀態設置
        /// <summary>
        /// Must run before InitData and InitUI, since both read the tables and dates cached here.
        /// </summary>
        public void SetActiveData(ActiveData data)
        {
            mState = ActiveState.ACTIVE;
            mActiveData = data;
            mActData = data.mInfo.GetActData();
            mActPrize = data.mInfo.GetPrize();
            ActStart = data.mInfo.GetActStart();
            ActEnd = data.mInfo.GetActEnd();

            D.warn("------------- 七星續寶燈活動開始時間:  " + ActStart.ToString()
                + "\n------------- 七星續寶燈活動結束時間:  " + ActEnd.ToString());
        }

        /// <summary>
        /// 初始化資料
        /// </summary>
        public void InitData()
        {
            ActionEnd = false;
            // Armed so that the loop below takes only the first unclaimed step.
            Refresh = true;

            //找出現在這一次的資訊
            for (byte i = 0; i < mActPrize.InfoAy.Length; i++)
            {
                // Steps with no prize id are skipped and can never become the current step.
                if (mActPrize.InfoAy[i].PrizeID == 0)
                {
                    continue;
                }
                // 已領取過的ID的sFlag會是true
                if (Singleton<GPlayerData>.Inst.CheckFlagAy(mActPrize.InfoAy[i].PrizeFlag) == false && Refresh != false)
                {
                    //確認第幾次只會抓一次，直到被設為fasle為止
                    Refresh = false;
                    // First unclaimed step. For example, if steps 0 to 2 are claimed, ActNum
                    // becomes 3, which is also the count of steps done.
                    this.ActNum = i;
                }
            }

            // With every step claimed, ActNum points at the last step so the tables below still
            // index in range, and ActNumShow becomes 7 to mark completion.
            this.ActNum = Refresh ? (byte)6 : this.ActNum;
            ActNumShow = Refresh ? 7 : ActNum;
            // Must come after ActNum is chosen, because the prize set depends on the step's
            // PrizeID.
            GetReward = Singleton<GData>.Inst.GetActPrize(mActPrize.InfoAy[(int)ActNum].PrizeID);

            // Gold must be strictly above the cost here. If the check fails, mState keeps its last
            // value, which is ACTIVE after SetActiveData.
            if (Singleton<GPlayerData>.Inst.VipLv >= mActPrize.InfoAy[(int)ActNum].Value
                && Singleton<GPlayerData>.Inst.GoldMoney > mActData.ValueAy[(int)ActNum])
            {
                this.mState = Refresh ? ActiveState.ACTIVE : ActiveState.POINT;
                
            }
            // Fills the seven lantern amounts in the same order as labels 5 to 11: the step cost
            // first, then the six PrizeID values of GetReward.
            GetRewardValue.Clear();
            GetRewardValue.Add(mActData.ValueAy[(int)ActNum]);
            for (int i = 1; i < 7; ++i)
            {
                GetRewardValue.Add((uint)GetReward.InfoAy[i - 1].PrizeID);
            }
            // A finished event is shown as NOTACTIVE whatever the checks above decided.
            if (ActNumShow == 7)
            {
                this.mState = ActiveState.NOTACTIVE;
            }

            // Run last so that an event outside its window is NOTACTIVE even if a claimable step
            // exists.
            ActionEnd = !(Singleton<GData>.Inst.ServerDateTime > ActStart &&
                          Singleton<GData>.Inst.ServerDateTime < ActEnd);
            if (ActionEnd)
                this.mState = ActiveState.NOTACTIVE;
        }

        /// <summary>
        /// 初始化UI
        /// </summary>
        public void InitUI()
        {
            // Start and end of the event as month, day and short time, put into the event-time
            // text.
            string timeTxt = string.Format(GText.Get(38257), ActStart.Month, ActStart.Day, ActStart.ToShortTimeString(), ActEnd.Month, ActEnd.Day, ActEnd.ToShortTimeString());

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(1, string.Format(GText.Get(38116), timeTxt));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(1, new Color(28 / 255f, 39 / 255f, 33 / 255f, 160 / 255f));

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(1, GColor.Game_Color_51);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(2, new Color(255 / 255f, 232 / 255f, 193 / 255f, 255 / 255f));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(3, 20);
            // Progress text: the number of claimed steps out of seven.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(3, string.Format(GText.Get(38121), ActNumShow, ActNumMax));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(3, new Color(255 / 255f, 232 / 255f, 193 / 255f, 255 / 255f));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(4, 20);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(4, string.Format(GText.Get(38122), mActPrize.InfoAy[(int)ActNum].Value));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(4, new Color(205 / 255f, 255 / 255f, 90 / 255f, 255 / 255f));

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteRotate(3, 3, 20);
            // Labels 5 to 11 sit on lanterns 3 to 9 and show the seven values kept in
            // GetRewardValue, each lantern sprite tilted by its own angle.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(5, string.Format(GText.Get(38119), mActData.ValueAy[(int)ActNum]));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(5, 18);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(5, GColor.Game_Color_51);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteRotate(4, 3, -10);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(6, string.Format(GText.Get(38119), GetReward.InfoAy[0].PrizeID));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(6, 18);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(6, GColor.Game_Color_51);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteRotate(5, 3, 15);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(7, string.Format(GText.Get(38119), GetReward.InfoAy[1].PrizeID));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(7, 18);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(7, GColor.Game_Color_51);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteRotate(6, 3, -20);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(8, string.Format(GText.Get(38119), GetReward.InfoAy[2].PrizeID));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(8, 18);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(8, GColor.Game_Color_51);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteRotate(7, 3, 15);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(9, string.Format(GText.Get(38119), GetReward.InfoAy[3].PrizeID));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(9, 18);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(9, GColor.Game_Color_51);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteRotate(8, 3, -10);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(10, string.Format(GText.Get(38119), GetReward.InfoAy[4].PrizeID));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(10, 18);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(10, GColor.Game_Color_51);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteRotate(9, 3, 10);

            // The seventh and largest amount gets a bigger font, an outline and a vertical
            // gradient.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(11, string.Format(GText.Get(38123), GetReward.InfoAy[5].PrizeID));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(11, 32);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(11, GColor.Game_Color_51);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelOutlineActive(11, true);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelGradientColor(11, UiEffect.GradientColor.DIRECTION.Vertical,
                GColor.Game_Color_0, new Color32(255, 118, 42, 255), new Color32(255, 0, 0, 255), new Color32(0, 0, 255, 255));

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(12, new Color32(188, 255, 246, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(12, 16);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(10, new Color32(89, 149, 141, 180));

            // Every lantern starts dark; only the animation lights them.
            LanternAllColorDark();

            // The button shows the cost of the current step.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnLabel(1, string.Format(GText.Get(38120), mActData.ValueAy[(int)ActNum]));
            // Grey sprite when finished, short of gold or short of VIP. The first test
            // short-circuits, so ActNumShow 7 never indexes the tables, and below 7 it equals
            // ActNum.
            if (ActNumShow >= ActNumMax ||
                Singleton<GPlayerData>.Inst.GoldMoney < mActData.ValueAy[ActNumShow] ||
                Singleton<GPlayerData>.Inst.VipLv < mActPrize.InfoAy[ActNumShow].Value)
            {
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnSprite(1, "but04");
            }
            else
            {
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnSprite(1, "but01");
            }
            // The button always calls Buy, which repeats these checks and shows why a press is
            // refused.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnFun(1, Buy);
        }
        /// <summary>
        /// 背景與進度設定為0
        /// </summary>
        public void OutUI()
        {
            // Stops every effect and re-arms all lanterns, so a reopened panel never carries over
            // half an animation.
            ClearAllEffect();
            effectShow = false;
        }
        #endregion

        #region 按鈕效果

        /// <summary>
        /// The checks run in order: event window, completion, VIP, then gold. Each failure shows
        /// its message and sends nothing.
        /// </summary>
        public void Buy()
        {
            if (ActionEnd)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, GText.Get(38258));
                return;
            }
            if (ActNumShow >= ActNumMax)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, GText.Get(210167));
                return;
            }
            if (Singleton<GPlayerData>.Inst.VipLv < mActPrize.InfoAy[ActNumShow].Value)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, GText.Get(38124));
                return;
            }
            if (Singleton<GPlayerData>.Inst.GoldMoney < mActData.ValueAy[ActNumShow])
            {
                GFunction.NotEnoughHint(ItemSys.eItemValueKind.GoldMoney_1);
                return;
            }

            // With 1000 gold and a cost of 100, this stores 900; a later gold of 1250 then gives
            // winnings of 350.
            OldGoldMoney = Singleton<GPlayerData>.Inst.GoldMoney - mActData.ValueAy[(int)ActNum];
            // The request carries only the step index as one byte.
            TPacket.PushByte(ActNum);
            TPacket.SendBufToTemp();
            Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
        }
        #endregion

        #region 效果系列
        
        /// <summary>
        /// 全部的燈籠顏色更改為Ｄａｋｒ
        /// </summary>
        private void LanternAllColorDark()
        {
            // Sprites 3 to 9 are the seven lanterns, the same ones the animation and
            // mEffectStartDy use.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(3, Color_Dark);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(4, Color_Dark);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(5, Color_Dark);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(6, Color_Dark);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(7, Color_Dark);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(8, Color_Dark);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(9, Color_Dark);
        }
        /// <summary>
        /// 煙火效果類型
        /// </summary>
        /// <param name="effectIndex"></param>
        /// <param name="effectId"></param>
        /// <param name="sprNum"></param>
        /// <param name="timeEnd"></param>
        private void SetEffectInfo(int effectIndex, ushort effectId, int sprNum, float timeEnd, Vector3 scale)
        {
            // Info for the effect started here; EffectAfter gets it later to end the effect.
            EffectInfo info = new EffectInfo();
            info.Index = effectIndex;
            info.EffectID = effectId;
            info.SprNum = sprNum;
            info.TimeEmd = timeEnd;
            // Effect 46 lights its lantern at once; effect 44 waits for EffectAfter to do so.
            if (info.EffectID == 46)//變黑
            {
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(info.SprNum, GColor.Game_Color_0);
            }
            // 播煙火放隻種子
            mEffectDataList.Add(MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, effectId, 0, true,
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSprite(sprNum).gameObject.transform, scale));
            // The new effect sits at mEffectDataList[effectIndex] only because PlayEffect starts
            // one effect per lantern, in order from sprite 3, after each ClearAllEffect.
            if (GUtil.CheckIndex(mEffectDataList, effectIndex))
            {
                mEffectDataDy.Add(mEffectDataList[effectIndex], info);
            }

            // Ends the effect after timeEnd seconds; nothing else stops it except ClearAllEffect.
            CoroutineMgr.StartCoroutineEx(EffectAfter(timeEnd, info));
        }
        /// <summary>
        /// 隔多久關閉煙火效果
        /// </summary>
        /// <param name="time"></param>
        /// <param name="eInfo"></param>
        /// <returns></returns>
        private IEnumerator EffectAfter(float time, EffectInfo eInfo)
        {
            // The delay is 1 second for effect 46, 5.5 for 44 and 6 for 45, as PlayEffect passes
            // them.
            yield return new WaitForSeconds(time);
            // For the final effect 44 the lantern lights only now, together with its closing
            // sound.
            if (eInfo.EffectID == 44)
            {
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(eInfo.SprNum, GColor.Game_Color_0);
                // 煙火音效結束
                MultimediaSys.PlayMode playMode = MultimediaSys.PlayMode.PlayOneShot;
                MonoSingleton<MultimediaSys>.Inst.PlayAudio(1019, playMode, 1.0f);
            }
            // 前兩片煙火音效
            if (eInfo.EffectID == 45)
            {                
                MultimediaSys.PlayMode playMode = MultimediaSys.PlayMode.PlayOneShot;
                MonoSingleton<MultimediaSys>.Inst.PlayAudio(1024, playMode, 1.0f);
            }

            // The effect is found again by its slot index, not through mEffectDataDy.
            if (GUtil.CheckIndex(mEffectDataList, eInfo.Index))
            {
                MonoSingleton<EffectSys>.Inst.Return(mEffectDataList[eInfo.Index]);
            }
        }

        /// <summary>
        /// 全部清除特效
        /// </summary>
        private void ClearAllEffect()
        {
            // Marks lanterns 3 to 9 as not started, which PlayEffect needs before it can light any
            // of them.
            mEffectStartDy.Clear();
            for (int i = 3; i <= 9; ++i)
            {
                mEffectStartDy.Add(i, true);
            }
            for (int i = 0; i < mEffectDataList.Count; ++i)
            {
                MonoSingleton<EffectSys>.Inst.Return(mEffectDataList[i]);
            }
            mEffectDataList.Clear();
            mEffectDataDy.Clear();
        }
        #endregion

        /// <summary>
        /// 用於獲得幾次後得到的禮品
        /// </summary>
        /// <param name="prizeAy"></param>
        public void GetRewardValueIdx(sPrizeReward[] prizeAy)
        {
            // Winnings are current gold minus OldGoldMoney from Buy, so Buy must have run before
            // the reply.
            getMoney = Singleton<GPlayerData>.Inst.GoldMoney - OldGoldMoney;
            // Keeps the last amount not above the winnings. With amounts 100, 200, 300, 500, 800,
            // 1000, 2000 and winnings of 350, RewardIndex ends at 2. If none fits, RewardIndex
            // keeps its old value.
            for (int i = 0; i < GetRewardValue.Count; ++i)
            {
                if (GetRewardValue[i] <= getMoney)
                {
                    RewardIndex = (uint)i;
                }
            }
        }


        /// <summary>
        /// 玩家按下按鈕伺服器接收後透過TSvrSys.TryTackActivePrize回傳的Update
        /// </summary>
        public void ServerReceiveUpdate()
        {
            // Shows the claimed count one ahead, since this step has just been paid for.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(3, string.Format(GText.Get(38121), ActNumShow + 1, ActNumMax));
            
            LanternAllColorDark();
            ClearAllEffect();

            // Uses RewardIndex, so GetRewardValueIdx must have run for this reply. RewardIndex 2
            // gives sprite 5.
            MaxNumSpr = (ushort)(RewardIndex + 3);
            //隨機有兩種特效
            Effectstatus = (byte)UnityEngine.Random.Range(0, 2);

            NowNumSpr = 3;
            
            float StopTime = 0;
            
            // The top lantern has no lantern after it, sprites stop at 9 and the scale tables hold
            // 7 entries, so the variant that lights one extra lantern is forced off here.
            if (MaxNumSpr == 9)
            {
                // For sprite 9 this gives 1 × 7 + 6 = 13 seconds of animation.
                StopTimer = 1.0f * (MaxNumSpr - 2) + 6;
                Effectstatus = 0;
                MaxNumSpr += Effectstatus;
                LastEffectStartTime = 0.80f * (MaxNumSpr - 2);
                LastEffectEndTime = LastEffectStartTime + 4;
            }
            else
            {
                // Example with sprite 5 and Effectstatus 1: StopTimer = 3 + 8 = 11, MaxNumSpr
                // becomes 6, the final effects start at 0.8 × 4 = 3.2 seconds and end at 7.2, and
                // the reward shows at 9.
                StopTime = Effectstatus == 0 ? 6 : 8;
                StopTimer = 1.0f * (MaxNumSpr - 2) + StopTime;
                MaxNumSpr += Effectstatus;
                LastEffectStartTime = 0.80f * (MaxNumSpr - 2);
                LastEffectEndTime = LastEffectStartTime + 4;
            }

            LastEffectStartBool = false;
            LastEffectEndBool = false;
            // Arms the first play of the repeating firework sound.
            AudioLoop = true;
            AudioTime = 0;

            getrewardBool = false;
            // The reward message comes 2 seconds before the animation ends.
            getrewardTime = StopTimer - 2;
            effectShow = true;
            // The perform mask is on for the length of the animation and is switched off in
            // PlayEffect.
            Singleton<CelebrationActiveSys>.Inst.SetPerformMask(effectShow);
        }
        /// <summary>
        /// 播放動畫
        /// </summary>
        private void PlayEffect()
        {
            // RunTimer and waitTime are not reset by ServerReceiveUpdate; they start from the
            // zeros left by the last finished run.
            if (effectShow)
            {
                RunTimer += Time.deltaTime;

                //新增等待時間 ０.８秒播放一次
                waitTime += Time.deltaTime;
                // Inside each 0.8-second window, the lantern at NowNumSpr is started once, because
                // its mEffectStartDy flag is cleared right after.
                if (waitTime < 0.8f)
                {
                    if (mEffectStartDy.ContainsKey(NowNumSpr) && mEffectStartDy[NowNumSpr])
                    {
                        // Lanterns before the final one get the short effect 46, lit at once with
                        // sound 1021.
                        if (NowNumSpr != MaxNumSpr)
                        {
                            SetEffectInfo(NowNumSpr - 3, 46, NowNumSpr, 1f, effect_scale[NowNumSpr - 3]);
                            MonoSingleton<MultimediaSys>.Inst.PlayAudio(1021, MultimediaSys.PlayMode.PlayOneShot, 1.0f);
                        }
                        else if (Effectstatus == 1)
                        {
                            SetEffectInfo(NowNumSpr - 3, 45, NowNumSpr, 6f, effect_scale[NowNumSpr - 3]);
                        }
                        else if (Effectstatus == 0)
                        {
                            SetEffectInfo(NowNumSpr - 3, 44, NowNumSpr, 5.5f, effect44_scale[NowNumSpr - 3]);
                        }
                        // Stops this lantern from starting again on the next frames of the same
                        // window.
                        mEffectStartDy[NowNumSpr] = false;

                        int nextSprNum = NowNumSpr + 1;
                        // When the next lantern is the final one, it starts in the same frame and
                        // NowNumSpr moves onto it. So the final effect appears together with the
                        // lantern before it, not 0.8 seconds later.
                        if (nextSprNum == MaxNumSpr && mEffectStartDy[nextSprNum])
                        {
                            if (Effectstatus == 1)
                            {
                                SetEffectInfo(nextSprNum - 3, 45, nextSprNum, 6f, effect_scale[nextSprNum - 3]);
                            }
                            else if (Effectstatus == 0)
                            {
                                SetEffectInfo(nextSprNum - 3, 44, nextSprNum, 5.5f, effect44_scale[nextSprNum - 3]);
                            }
                            mEffectStartDy[nextSprNum] = false;
                            NowNumSpr += 1;
                        }
                    }
                }
                else
                {
                    //等待時間恢復為0，NowNumSpr表示燈籠亮到哪一個
                    waitTime = 0;
                    // Moves to the next lantern once per 0.8 seconds, clamped at MaxNumSpr so that
                    // it never moves past the final lantern.
                    NowNumSpr += 1;

                    NowNumSpr = NowNumSpr < MaxNumSpr ? NowNumSpr : MaxNumSpr;
                }

                // Past the end time the sound loop stops for good, because the start block below
                // also needs LastEffectEndBool to be false.
                if (RunTimer >= LastEffectEndTime)
                {
                    LastEffectEndBool = true;
                    AudioLoop = false;
                }

                if (RunTimer >= LastEffectStartTime && !LastEffectStartBool && !LastEffectEndBool)
                {
                    LastEffectStartBool = true;
                }
                // Between the start and end times, sound 1051 plays once in each one-second span:
                // AudioLoop allows one play and is re-armed when AudioTime passes 1.
                if (LastEffectStartBool && !LastEffectEndBool)
                {
                    AudioTime += Time.deltaTime;
                    if (AudioTime < 1)
                    {
                        if (AudioLoop)
                        {
                            MonoSingleton<MultimediaSys>.Inst.PlayAudio(1051, MultimediaSys.PlayMode.PlayOneShot, 1.0f);
                            AudioLoop = false;
                        }
                    }
                    else
                    {
                        AudioTime = 0;
                        AudioLoop = true;
                    }
                }

                //特效出來最終形象時獲得禮品
                if (RunTimer >= getrewardTime && getrewardBool == false)
                {
                    ShowReward();
                    getrewardBool = true;
                }
                //特效結束計時與UI重置
                if (RunTimer >= StopTimer)
                {
                    effectShow = false;
                    waitTime = 0;
                    RunTimer = 0;
                    Singleton<CelebrationActiveSys>.Inst.SetPerformMask(effectShow);
                    Singleton<CelebrationActiveSys>.Inst.UpdateAllData();
                    Singleton<CelebrationActiveSys>.Inst.UpdateUI();
                    ClearAllEffect();
                }
            }
        }

        /// <summary>
        /// 時間更新
        /// </summary>
        public void UpdateTime()
        {
            // The window is checked on every call, so the state turns NOTACTIVE as soon as server
            // time leaves it, and the change is pushed to the shared active-data entry.
            ActionEnd = !(Singleton<GData>.Inst.ServerDateTime > ActStart &&
                          Singleton<GData>.Inst.ServerDateTime < ActEnd);
            if (ActionEnd)
            {
                mState = ActiveState.NOTACTIVE;
                Singleton<CelebrationActiveSys>.Inst.mActiveDataDic[mActiveData.ID].ReSetState(mState);
            }
            // PlayEffect adds Time.deltaTime, so the animation moves only while UpdateTime is
            // called each frame.
            PlayEffect();
        }
        /// <summary>
        /// 顯示獲得禮品
        /// </summary>
        private void ShowReward()
        {
            // A single reward entry: item id 1 with the winnings from GetRewardValueIdx.
            sPrizeReward[] localPrizeAy = new sPrizeReward[1];
            for (int i = 0; i < 1; ++i)
            {
                localPrizeAy[i].ItemID = 1;
                localPrizeAy[i].Num = getMoney;
            }

            GFunction.GetPrizeShowMessage(localPrizeAy, true);
        }
    }
    public partial class GrowUpPlanUIData : ActUIDataBase
    {
        /// <summary>
        /// One plan prize and its button state; BuyItem reads statusShow as 1 for VIP reached and 0
        /// for not.
        /// </summary>
        struct GetPrizze
        {
            public sActPrizeInfo mPrize;
            public byte statusShow;
        }

        #region 按鈕效果
        private void BuyItem(int index)
        {
            // Gold is recorded before the request, so PrizeShowMessage can later show the gain.
            OldGoldMoney = Singleton<GPlayerData>.Inst.GoldMoney;
            if (mPrizelist[index].statusShow == 1)//有達成vip
            {
                // The request is the byte 1 followed by the prize index. Any statusShow other than
                // 0 or 1 does nothing.
                TPacket.PushByte((byte)1);
                TPacket.PushByte((index).ToByte());
                TPacket.SendBufToTemp();
                Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
            }
            else if(mPrizelist[index].statusShow == 0)  // 沒vip
            {
                // Without the VIP level, VipAgree decides which of the two refusal messages is
                // shown.
                if (VipAgree)
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, GText.Get(38141));
                }
                else
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, GText.Get(38146));
                }
            }
        }

        private void VipConsume()
        {
            // At or above the VIP limit, a confirm box shows the cost ValueAy[1] and calls
            // ConsumeBuy. Otherwise a one-button box offers the VIP page.
            if (Singleton<GPlayerData>.Inst.VipLv >= mActData.VIPLimit)
            {
                Singleton<GMessage>.Inst.ShowMessageBoxByNeedValue(GText.Get(20005), GText.Get(38054), GText.Get(38055),
                    MonoSingleton<UGUIManager>.Inst.GetSprite("Item_01201"), mActData.ValueAy[1].ToString(), string.Empty, null,
                    string.Empty, null, 0, null, 0, string.Empty, ConsumeBuy, 0, string.Empty);
            }
            else {
                Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(20005), GText.Get(38011),
                    null, 0, OpenVIPUI, 0, GText.Get(20802), TextAnchor.MiddleCenter);
            }
        }

        private void ConsumeBuy(GameObject Obj, int tagIndex)
        {
            // Gold is checked again when the player confirms, not when the box opens.
            if (Singleton<GPlayerData>.Inst.GoldMoney >= mActData.ValueAy[1])
            {
                Singleton<ActiveSys>.Inst.Send_PlayActive(mActData.ActID, null);
            }
            else
            {
                GFunction.NotEnoughHint(ItemSys.eItemValueKind.GoldMoney_1);
            }
        }
        private void OpenVIPUI(GameObject Obj, int tagIndex)
        {
            MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.VipUI);
        }
        #endregion

        public void UpdateTime()
        {

        }


        public void PrizeShowMessage()
        {
            // Shows the gold gained since the last BuyItem, only when VipAgree is set.
            if (VipAgree) {
                sPrizeReward[] localPrizeAy = new sPrizeReward[1];
                localPrizeAy[0].ItemID = 1;
                localPrizeAy[0].Num = (Singleton<GPlayerData>.Inst.GoldMoney - OldGoldMoney);
                GFunction.GetPrizeShowMessage(localPrizeAy, true);
            }

        }
    }
    public partial class VipPrizeUIData : ActUIDataBase
    {
        #region 狀態判定
        ActiveState mState;
        public ActiveState state { set { mState = value; } get { return mState; } }
        #endregion

        public ActiveData mActiveData;
        sActData mActData;
        sActPrize mActPrize;
        sStore mStoreInfo;
        DateTime EndTime;
        bool ActionEnd;
        /// <summary>
        /// Prize-array index of the entry opened first in InitUI.
        /// </summary>
        byte InfoIndex;
        byte RewardInfoIndex;
        List<ActDragHorizontal> mHorizontalAy = new List<ActDragHorizontal>();
        /// <summary>
        /// Stays true until an entry has set InfoIndex in the current InitData pass.
        /// </summary>
        bool First = true;
        #region 狀態設置
        public void SetActiveData(ActiveData data)
        {
            mState = ActiveState.ACTIVE;
            mActiveData = data;
            mActData = data.mInfo.GetActData();
            mActPrize = data.mInfo.GetPrize();
            EndTime = data.mInfo.GetActEnd();

            D.warn("------------- VIP限購開始時間:  " + data.mInfo.GetActStart().ToString()
                + "\n------------- VIP限購結束時間:  " + data.mInfo.GetActEnd().ToString());
        }
        public void InitData()
        {
            // Reset before each rebuild so that the entry list and the starting entry are worked
            // out again.
            First = true;
            mHorizontalAy.Clear();
            for (byte i = 0; i < mActPrize.InfoAy.Length; i++)
            {
                // A prize's Value is its store id; zero entries get no entry, so an entry's Index
                // can differ from its place in mHorizontalAy.
                if (mActPrize.InfoAy[i].Value == 0)
                {
                    continue;
                }

                ActDragHorizontal info = new ActDragHorizontal(true);
                info.Index = i;
                sStore store = Singleton<GData>.Inst.GetStore((ushort)mActPrize.InfoAy[i].Value);
                // Button text shows the store's LimitSign, which is compared with the player's VIP
                // level below.
                info.buttonTxt = string.Format(GText.Get(38065), store.LimitSign);
                if (store.LimitSign <= Singleton<GPlayerData>.Inst.VipLv)
                {
                    // buttonColor 1 marks an entry that is sold out or locked by VIP; 0 marks one
                    // that can be bought.
                    info.buttonColor = Singleton<StoreSys>.Inst.CheckSoldOut(store) ? 1 : 0;
                    if (!Singleton<StoreSys>.Inst.CheckSoldOut(store))
                    {
                        // Any entry that can be bought makes the event POINT.
                        this.mState = ActiveState.POINT;
                        // An available entry matching the outer system's current index always
                        // wins. Otherwise the first available entry is used, and if none is
                        // available, InfoIndex keeps its old value.
                        if (Singleton<CelebrationActiveSys>.Inst.HorizontalNowIdx == i) {
                            InfoIndex = ((int)Singleton<CelebrationActiveSys>.Inst.HorizontalNowIdx).ToByte();
                            First = false;
                        }
                        if (First) {
                            InfoIndex = i;
                            First = false;
                        }
                    }
                }
                else
                {
                    info.buttonColor = 1;
                }
                mHorizontalAy.Add(info);
            }
            // Only the end time is checked here: once server time is past EndTime, the event is
            // marked ended.
            if(System.TimeSpan.Compare(new System.TimeSpan(EndTime.Ticks), new System.TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks)) == -1)
            {
                ActionEnd = true;
                this.mState = ActiveState.NOTACTIVE;
            }
        }
        public void InitUI()
        {
            // Opens the chosen entry first, then hands the entry list and the same callback to the
            // outer drag list.
            ToggleVip(InfoIndex);
            Singleton<CelebrationActiveSys>.Inst.UpdateDragHorizontalInit(mHorizontalAy, ToggleVip);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(1, GColor.Game_Color_51);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(1, new Color32(17, 34, 31, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(3, new Color32(148, 117, 97, 143));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteRotate(3, 3, 180);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(4, new Color32(254, 254, 164, 200));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(5, new Color32(181, 128, 189, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(6, GColor.LightRed);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(7, new Color32(61, 150, 95, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(2, 18, TextAnchor.UpperCenter);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(2, GColor.LemonYellow);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(3, 22, TextAnchor.MiddleCenter);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(3, GColor.LemonYellow);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(4, new Color32(168, 255, 185, 200));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(5, 36);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(5,GColor.Game_Color_51);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(6, 20, 1, TextAnchor.UpperCenter);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(6, new Color32(168, 255, 185, 200));
        }
        public void OutUI()
        {

        }
        #endregion
    }
}
