/*
 * Runs the client side of scripted event effects. OnEffect takes the effect record at a given
 * index of the current event, reads its effect number from ValueAy[0] and calls the handler stored
 * at that number in EffectAy. Each handler reads numbered slots of ValueAy and treats
 * NULL_EFFECT_VALUE as an empty slot; on bad input it sets the EventContext state to Ctxt_Error
 * and returns. Handlers then act at once through singleton systems, mark the context for the
 * server through ResultEffect_000, or queue sTweenedItem steps on TSM_EventManager outside battle
 * or on BattleEventManager in battle. Most queued groups end with an empty SelfPlayer step that
 * holds the sequence for a delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MyIails;

public class TSM_EventEffect
{
  /// <summary>
  /// Marks an unused parameter slot. Handlers compare slots to it directly or through
  /// CheckValueIsLegal. Depending on the handler, a slot holding it gets a default value, is
  /// skipped, ends a loop, or makes the effect fail.
  /// </summary>
  private const int NULL_EFFECT_VALUE = int.MaxValue;
  /// <summary>
  /// OnEffect refuses to run an effect once context.RecursionDepth has reached this value. This
  /// matters when a handler, such as the step jump, re-enters the event manager while its own
  /// OnEffect call is still open.
  /// </summary>
  private const byte MAX_RECURSION_DEPTH = 20;
  /// <summary>
  /// Size of the dispatch table, so valid effect numbers are 0 through 599. OnEffect treats a
  /// number outside that range the same way as a slot that has no handler.
  /// </summary>
  private const ushort MAX_EFFECTAY_NUM = 600;

  /// <summary>
  /// Sparse dispatch table indexed by effect number. Slots not assigned in Init stay null. For
  /// those, OnEffect only flags the context for the server and runs no client code.
  /// </summary>
  private EventEffectDelegate[] EffectAy;
  /// <summary>
  /// Scratch buffer of 16 ints shared by effects 216 and 272. Each clears and refills it before
  /// passing it to UGUIManager.NextPage. The click callback built in 216 reads this field when the
  /// button is pressed, so it sees whatever the most recent writer left there, not a copy taken
  /// when the box was shown.
  /// </summary>
  private int[] paramAy;

  /// <summary>
  /// Calls Init, so the dispatch table and the buffer exist as soon as the object is constructed.
  /// OnEffect indexes EffectAy without a null check on the array itself.
  /// </summary>
  public TSM_EventEffect()
  {
    Init();
  }

  private void Init()
  {
    // The fixed length of 16 sets how many values effect 216 copies from slot 12 onward and how
    // many values effect 272 copies from slot 5 onward.
    paramAy = new int[16];

    // Every handler has the same shape: the shared EventContext plus the effect's slot array
    // passed by reference, with slot 0 holding the effect number. Effect 0 maps to the plain
    // server-flag handler, and several registered numbers point to handlers that only call it.
    EffectAy = new EventEffectDelegate[MAX_EFFECTAY_NUM];
    EffectAy[0] = ResultEffect_000;
    EffectAy[3] = ResultEffect_003;									//劇情效果-步驟跳轉
    EffectAy[4] = ResultEffect_004;									//劇情效果-呼叫存取
    EffectAy[5] = ResultEffect_005;									//劇情效果-等待新手引導觸發
    EffectAy[100] = ResultEffect_100;								//劇情效果-演出結束開始進入戰鬥
    EffectAy[199] = ResultEffect_199;								//劇情效果-進行教學波陣-劇情
    EffectAy[200] = ResultEffect_200;								//劇情效果-畫面漸漸黑的動畫
    EffectAy[201] = ResultEffect_201;								//劇情效果-播放分鏡動畫
    EffectAy[202] = ResultEffect_202;								//劇情效果-終止劇情演出
    EffectAy[203] = ResultEffect_203;								//劇情效果-下個場景    
    EffectAy[205] = ResultEffect_205;								//劇情效果-顯示訊息
    EffectAy[206] = ResultEffect_206;								//劇情效果-記錄分鏡更新
    EffectAy[207] = ResultEffect_207;								//劇情效果-執行分鏡更新 
    EffectAy[208] = ResultEffect_208;								//劇情效果-等待分鏡更新    
    EffectAy[209] = ResultEffect_209;                               //劇情效果-解鎖NPC動態
    EffectAy[210] = ResultEffect_210;                               //劇情效果-鎖上NPC動態
    EffectAy[211] = ResultEffect_211;                               //劇情效果-依 NPC ID 顯示資訊
    EffectAy[212] = ResultEffect_212;                               //劇情效果-輪廓效果
    EffectAy[214] = ResultEffect_214;								//劇情效果-顯示時間及累加
    EffectAy[215] = ResultEffect_215;								//劇情效果-設定下一場景文字
    EffectAy[216] = ResultEffect_216;								//劇情效果-訊息方塊提示
    EffectAy[217] = ResultEffect_217;								//劇情效果-切場景
    EffectAy[218] = ResultEffect_218;								//劇情效果-隱藏NPC
    EffectAy[219] = ResultEffect_219;                               //劇情效果-NPC播放動畫
    EffectAy[220] = ResultEffect_220;								//劇情效果-主角播放動畫
    EffectAy[223] = ResultEffect_223;								//劇情效果-角色移動
    EffectAy[224] = ResultEffect_224;								//劇情效果-NPC移動
    EffectAy[229] = ResultEffect_229;								//劇情效果-面向
    EffectAy[230] = ResultEffect_230;								//劇情效果-非強制開戰鬥
    EffectAy[232] = ResultEffect_232;								//劇情效果-劇情結束
    EffectAy[233] = ResultEffect_233;								//劇情效果-創角引導
    EffectAy[234] = ResultEffect_234;								//劇情效果-跳轉圖層
    EffectAy[235] = ResultEffect_235;								//劇情效果-播放音效
    EffectAy[236] = ResultEffect_236;								//劇情效果-播放背景音樂
    EffectAy[239] = ResultEffect_239;								//劇情效果-關閉所有NPC點擊與動態
    EffectAy[240] = ResultEffect_240;								//劇情效果-關閉所有場景只允許相對移動
    EffectAy[241] = ResultEffect_241;								//劇情效果-開啟所有NPC點擊與動態
    EffectAy[244] = ResultEffect_244;								//劇情效果-開啟紅點教學
    EffectAy[245] = ResultEffect_245;								//劇情效果-關閉紅點教學
    EffectAy[246] = ResultEffect_246;								//劇情效果-開啟進階UI自動跳轉模式
    EffectAy[247] = ResultEffect_247;								//劇情效果-關閉進階UI自動跳轉模式
    EffectAy[248] = ResultEffect_248;								//劇情效果-屏蔽系統訊息
    EffectAy[249] = ResultEffect_249;								//劇情效果-開啟系統訊息
    EffectAy[251] = ResultEffect_251;								//劇情效果-開啟重複挑戰功能
    EffectAy[252] = ResultEffect_252;								//劇情效果-關閉重複挑戰功能
    EffectAy[259] = ResultEffect_259;                               //劇情效果-移到門口動畫
    EffectAy[260] = ResultEffect_260;								//劇情效果-關閉地圖名
    EffectAy[261] = ResultEffect_261;								//劇情效果-鏡頭解鎖
    EffectAy[262] = ResultEffect_262;								//劇情效果-紅點解鎖
    EffectAy[263] = ResultEffect_263;								//劇情效果-設置戰鬥完成後處理
    EffectAy[264] = ResultEffect_264;                               //劇情效果-等待本地任務成功
    EffectAy[265] = ResultEffect_265;								//劇情效果-影片播放
    EffectAy[266] = ResultEffect_266;                               //劇情效果-讀檔度條
    EffectAy[267] = ResultEffect_267;								//劇情效果-幻影訓練師加入
    EffectAy[268] = ResultEffect_268;								//劇情效果-下一個系統開啟
    EffectAy[269] = ResultEffect_269;								//劇情效果-幻影訓練師離開
    EffectAy[270] = ResultEffect_270;								//劇情效果-禁止戰鬥
    EffectAy[271] = ResultEffect_271;								//劇情效果-徽章取得
    EffectAy[272] = ResultEffect_272;								//劇情效果-面板快捷入口
    EffectAy[273] = ResultEffect_273;								//劇情效果-SE播放
    EffectAy[289] = ResultEffect_289;                               //劇情效果-開啟地圖
    EffectAy[290] = ResultEffect_290;								//劇情效果-關閉地圖
    EffectAy[291] = ResultEffect_291;								//劇情效果-開啟導航
    EffectAy[292] = ResultEffect_292;								//劇情效果-角色說話
    EffectAy[293] = ResultEffect_293;								//劇情效果-解鎖轉場裝飾
    EffectAy[296] = ResultEffect_296;								//劇情效果-加入或移除幻影訓練師(手機版)
    EffectAy[297] = ResultEffect_297;								//劇情效果-手機版用戶端戰鬥
    EffectAy[298] = ResultEffect_298;								//劇情效果-傭兵教學
    EffectAy[299] = ResultEffect_299;                               //劇情效果-設置/清除旗標
    EffectAy[301] = ResultEffect_301;								//劇情效果-UI_動畫組
    EffectAy[302] = ResultEffect_302;								//劇情效果-播放原創動畫
    EffectAy[305] = ResultEffect_305;								//劇情效果-角色Show Hand(動畫)
    EffectAy[306] = ResultEffect_306;								//劇情效果-角色動作
    EffectAy[307] = ResultEffect_307;								//劇情效果-角色播放動畫(受動作能力影響，及時停止)
    EffectAy[308] = ResultEffect_308;								//劇情效果-角色表情(3d)
    EffectAy[309] = ResultEffect_309;								//劇情效果-角色PATH
    EffectAy[310] = ResultEffect_310;								//劇情效果-角色朝向
    EffectAy[311] = ResultEffect_311;								//劇情效果-角色頭上泡泡音
    EffectAy[312] = ResultEffect_312;								//劇情效果-等待
    EffectAy[313] = ResultEffect_313;								//劇情效果-轉戰鬥
    EffectAy[314] = ResultEffect_314;								//劇情效果-螢幕震動
    EffectAy[315] = ResultEffect_315;								//劇情效果-相對路徑
    EffectAy[316] = ResultEffect_316;								//劇情效果-主角移動(相對位置)
    EffectAy[317] = ResultEffect_317;								//劇情效果-圖層動畫(淡入淡出)
    EffectAy[318] = ResultEffect_318;							    //劇情效果-移動鏡頭
    EffectAy[319] = ResultEffect_319;								//劇情效果-旋轉鏡頭
    EffectAy[501] = ResultEffect_501;								//劇情效果-發送戰鬥訊息
    EffectAy[502] = ResultEffect_502;								//劇情效果-發送戰鬥訊息 播頭上泡泡音
    EffectAy[510] = ResultEffect_510;								//劇情效果-戰鬥中-劇情們前到畫面中間動畫
    EffectAy[511] = ResultEffect_511;								//劇情效果-Anim播放
    EffectAy[512] = ResultEffect_512;								//劇情效果-設定戰鬥角色序號
    EffectAy[513] = ResultEffect_513;								//劇情效果-設定出現援軍
    EffectAy[514] = ResultEffect_514;								//劇情效果-設定援軍出現特效
    EffectAy[515] = ResultEffect_515;								//劇情效果-設定援軍消失
    EffectAy[516] = ResultEffect_516;								//劇情效果-戰鬥結果
    EffectAy[517] = ResultEffect_517;								//劇情效果-換技能
    EffectAy[518] = ResultEffect_518;								//劇情效果-戰鬥中鏡頭顏色
    EffectAy[519] = ResultEffect_519;								//劇情效果-變身
    EffectAy[520] = ResultEffect_520;								//劇情效果-新手戰鬥教學
    EffectAy[521] = ResultEffect_521;								//劇情效果-晃動鏡頭
    EffectAy[522] = ResultEffect_522;								//劇情效果-戰鬥中出現效果
    EffectAy[523] = ResultEffect_523;								//劇情效果-戰鬥中角色位移
    EffectAy[524] = ResultEffect_524;								//劇情效果-戰鬥中鏡頭轉角度
    EffectAy[525] = ResultEffect_525;								//劇情效果-戰鬥中改變鏡頭Layer
    EffectAy[526] = ResultEffect_526;								//劇情效果-戰鬥中改變角色Layer
  }

  /// <summary>
  /// 效果00-空(test)
  /// </summary>
  void ResultEffect_000(EventContext context, ref int[] ValueAy)
  {
    // Shared by handlers that hand the effect to the server. During a battle it returns without
    // touching SendServer, so such effects have no client-side trace in battle.
    if (MonoSingleton<BattleSys>.Inst.IsInBattle) return;
    // ServerCall outranks ServerEffect here: a context already set to ServerCall keeps that value,
    // and any other value is raised to ServerEffect.
    if (context.SendServer != ESendServer.ServerCall) context.SendServer = ESendServer.ServerEffect;
  }

  /// <summary>
  /// 效果03-步驟跳轉
  /// </summary>
  void ResultEffect_003(EventContext context, ref int[] ValueAy)
  {
    // An empty target step ends the effect silently. Unlike most handlers, it does not set the
    // error state.
    if (ValueAy[1] == NULL_EFFECT_VALUE) return;

    D.log("觸發效果003");
    // The step number is cut down to a byte, so a table value of 260 would become step 4.
    // EventWork then runs from inside this call while OnEffect still counts this level in
    // RecursionDepth, so any OnEffect reached from there counts toward the depth limit.
    context.Step = (byte)ValueAy[1];
    Singleton<TSM_EventManager>.Inst.EventWork(context);
  }

  /// <summary>
  /// 效果04-事件呼叫存取
  /// </summary>
  void ResultEffect_004(EventContext context, ref int[] ValueAy)
  {
    // Effect 004 has no local work. It relies on ResultEffect_000 alone for the SendServer update.
    ResultEffect_000(context, ref ValueAy);

    D.log("觸發效果004");
  }

  /// <summary>
  /// 效果05-等待新手引導觸發
  /// </summary>
  void ResultEffect_005(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果005");

    // Valid only while NewHandBattle.isNewHand is set. Outside that mode, and also for an empty
    // trigger id in slot 1, the effect fails.
    if (!NewHandBattle.isNewHand)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }
    if (!CheckValueIsLegal(ValueAy[1]))
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // The context is marked as a client trigger and as run-end before the trigger id from slot 1
    // is registered as waiting with TSM_EventManager.
    context.SendServer = ESendServer.ClientTrig;
    context.State = eEventContextState.Ctxt_RunEnd;
    Singleton<TSM_EventManager>.Inst.AddWaitTrigEvent(ValueAy[1]);
  }

  /// <summary>
  /// 效果100-演出結束開始進入戰鬥
  /// </summary>
  void ResultEffect_100(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果100");

    MonoSingleton<SceneSys>.Inst.SkipNewHandBattleScene();
  }

  /// <summary>
  /// 效果199-進行教學波陣-劇情
  /// </summary>
  void ResultEffect_199(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果199");

    // The teach id must be 1..65535, which keeps the ushort cast below lossless. Both 0 and the
    // empty marker are rejected.
    if (GFunction.CheckClamp(ValueAy[1], 1, 65535) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    Singleton<TeachSys>.Inst.SetEventTeach((ushort)ValueAy[1]);
  }

  /// <summary>
  /// 效果200-畫面漸漸黑的動畫
  /// </summary>
  void ResultEffect_200(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果200");

    // Duration defaults to one second. A table value in milliseconds, for example 1500, becomes
    // 1.5f seconds.
    float duration = 1.0f;
    if (CheckValueIsLegal(ValueAy[1]))
    {
      duration = (float)ValueAy[1] / 1000.0f;
    }

    // Click defaults to true. Only an explicit 0 turns it off; values outside 0..1, including the
    // empty marker, keep the default.
    bool isClick = true;
    if (GFunction.CheckClamp(ValueAy[3], 0, 1))
    {
      isClick = (ValueAy[3] == 0) ? false : true;
    }

    // Slots 6..9 hold the start colour as R, G, B, A and must each be 0..255. The empty marker
    // fails this check, so every channel has to be given.
    for (int i = 6; i <= 9; i++)
    {
      if (GFunction.CheckClamp(ValueAy[i], 0, 255) == false)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }
    }

    // Slots 11..14 hold the end colour in the same order and range. Slot 10 sits between the two
    // colours and is not read.
    for (int i = 11; i <= 14; i++)
    {
      if (GFunction.CheckClamp(ValueAy[i], 0, 255) == false)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }
    }

    sFade fade = new sFade(new Color32((byte)ValueAy[6], (byte)ValueAy[7], (byte)ValueAy[8], (byte)ValueAy[9]),
            new Color32((byte)ValueAy[11], (byte)ValueAy[12], (byte)ValueAy[13], (byte)ValueAy[14]), duration, isClick);

    MonoSingleton<UGUIManager>.Inst.OpenUI((int)eMDParam.UI_65);
    Singleton<NotifyManager>.Inst.Notify(fade);
  }

  /// <summary>
  /// 效果201-播放分鏡動畫
  /// </summary>
  void ResultEffect_201(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果201");

    // In battle, or while the auto dungeon switch is on, the storyboard effect is dropped without
    // touching state, WatchUI or SendServer.
    if (MonoSingleton<BattleSys>.Inst.IsInBattle) return;
    if (MonoSingleton<AutoDungeonSys>.Inst.AutoSwitch) return;

    // WatchUI is set to the storyboard UI before the branch, so it is set whichever branch runs
    // below.
    context.WatchUI = (int)eMDParam.UI_46;

    // A value in slot 2 sends the effect to the server through ResultEffect_000. An empty slot 2
    // plays it locally instead: the context waits, and the whole slot array is handed to the
    // storyboard page.
    if (ValueAy[2] != NULL_EFFECT_VALUE)
    {
      ResultEffect_000(context, ref ValueAy);
    }
    else
    {
      context.State = eEventContextState.Ctxt_Wait;
      MonoSingleton<UGUIManager>.Inst.NextPage((int)eMDParam.UI_46, ValueAy);
    }
  }

  /// <summary>
  /// 效果202-終止劇情演出
  /// </summary>
  void ResultEffect_202(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果202");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果203-下個場景
  /// </summary>
  void ResultEffect_203(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果203");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果205-顯示訊息
  /// </summary>
  void ResultEffect_205(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果205");

    // A missing display mode is an error. Any present mode other than 3 leaves the context in
    // Ctxt_Run, and nothing is shown here.
    if (ValueAy[1] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (ValueAy[1] != 3)
    {
      context.State = eEventContextState.Ctxt_Run;
      return;
    }

    // The message type in slot 3 must lie between EMessageType.Pop and EMessageType.Dynamic. The
    // cast through byte below relies on this range.
    if (!GFunction.CheckClamp(ValueAy[3], (int)EMessageType.Pop, (int)EMessageType.Dynamic))
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // Slot 6 is a text id. A lookup that returns an empty string fails the effect, so a missing
    // text never reaches the screen or the chat room.
    string str = GText.Get((uint)ValueAy[6]);
    if (str == string.Empty)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    EMessageType type = (EMessageType)(byte)ValueAy[3];

    // Central, marquee and dynamic types go to GMessage. Every other in-range type is posted to
    // the chat room, with the type value used as the channel number.
    if (type == EMessageType.Central || type == EMessageType.Marquee || type == EMessageType.Dynamic)
      Singleton<GMessage>.Inst.ShowMessage(type, str);
    else
    {
      sChatRoomInfo chatInfo = new sChatRoomInfo(true);
      chatInfo.channel = (byte)type;
      chatInfo.chatMSG = str;

      Singleton<ChatRoomSys>.Inst.SetChatRoomData(chatInfo);
    }
  }

  /// <summary>
  /// 效果206-記錄分鏡更新
  /// </summary>
  void ResultEffect_206(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果206");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果207-執行分鏡更新
  /// </summary>
  void ResultEffect_207(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果207");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果208-等待分鏡更新
  /// </summary>
  void ResultEffect_208(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果208");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果209-解鎖NPC動態
  /// </summary>
  void ResultEffect_209(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果209");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果210-鎖上NPC動態
  /// </summary>
  void ResultEffect_210(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果210");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果211-依 NPC ID 顯示資訊
  /// </summary>
  void ResultEffect_211(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果211");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果212-輪廓效果
  /// </summary>
  void ResultEffect_212(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果212");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果214-顯示時間及累加
  /// </summary>
  void ResultEffect_214(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果214");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果215-設定下一場景文字
  /// </summary>
  void ResultEffect_215(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果215");

    string message = GText.Get((uint)ValueAy[1]);
    // An empty text lookup for the id in slot 1 fails the effect.
    if (message == string.Empty)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }
  }

  /// <summary>
  /// 效果216-訊息方塊提示
  /// </summary>
  void ResultEffect_216(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果216");

    // The box layout in slot 1 and the action kind in slot 6 are both required. The text slots
    // that follow are optional.
    if (CheckValueIsLegal(ValueAy[1]) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (CheckValueIsLegal(ValueAy[6]) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    //key是否存在
    string title = GText.Get((uint)ValueAy[2]);
    // The title, the content and both button captions come from the text ids in slots 2..5. Each
    // falls back when its lookup is empty: title and content use fixed text ids, the first button
    // uses the cancel text and the second the confirm text.
    if (title == string.Empty)
      title = GText.Get(980006);

    string content = GText.Get((uint)ValueAy[3]);
    if (content == string.Empty)
      content = GText.Get(980007);

    string btnString1 = GText.Get((uint)ValueAy[4]);
    if (btnString1 == string.Empty)
      btnString1 = GText.TEXT_CANCEL;

    string btnString2 = GText.Get((uint)ValueAy[5]);
    if (btnString2 == string.Empty)
      btnString2 = GText.TEXT_CONFIRM;

    // Action kind 1 opens a UI page and action kind 2 moves the player to a portal. Any other kind
    // leaves the callback null, and the method returns before showing a box, without an error.
    OnClickEvent3 onClickCall = null;
    switch (ValueAy[6])
    {
      case 1://開啟系統
        {
          if (CheckValueIsLegal(ValueAy[11]) == false)
          {
            context.State = eEventContextState.Ctxt_Error;
            return;
          }

          // paramAy is cleared first, so positions not covered by the copy are zero. The loop
          // copies from slot 12 onward and stops at 16 values or at the end of ValueAy. Example: a
          // 20-slot ValueAy fills paramAy[0..7] and leaves the rest zero.
          Array.Clear(paramAy, 0, paramAy.Length);
          for (int i = 0, j = 12; i < paramAy.Length && j < ValueAy.Length; i++, j++)
          {
            paramAy[i] = ValueAy[j];
          }

          // uiNum and the portal index are locals captured by the callbacks, so the callbacks use
          // this call's values. paramAy is a field and is read only at click time.
          EUINum uiNum = (EUINum)ValueAy[11];
          onClickCall = (o, i) =>
          {
            MonoSingleton<UGUIManager>.Inst.NextPage((int)uiNum, paramAy);
          };
        }
        break;
      case 2://傳送
        {
          if (CheckValueIsLegal(ValueAy[11]) == false)
          {
            context.State = eEventContextState.Ctxt_Error;
            return;
          }

          ushort index = (ushort)ValueAy[11];
          onClickCall = (o, i) =>
          {
            Singleton<GPlayerData>.Inst.MoveToPortal(index);
          };
        }
        break;
      default:
        break;
    }

    if (onClickCall == null) return;

    // Only the two-button and one-button box types show anything; any other value in slot 1 ends
    // the effect with no box and no error. In the two-button box the callback is bound to the
    // first function slot, next to the first caption.
    if (ValueAy[1] == (byte)EMessageBoxType.BtnTwo)
    {
      Singleton<GMessage>.Inst.ShowMessageBox(title, content, FuncEvent_1: onClickCall, FuncName_1: btnString1, FuncName_2: btnString2);
    }
    else if (ValueAy[1] == (byte)EMessageBoxType.BtnOne)
    {
      Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(title, content, FuncEvent: onClickCall, FuncName: btnString1);
    }

  }

  /// <summary>
  /// 效果217-切場景
  /// </summary>
  void ResultEffect_217(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果217");
    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果218-隱藏NPC
  /// </summary>
  void ResultEffect_218(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果218");

    // Slot 1 must be present and a valid NPC operation mode. Later mode slots in the loop are
    // tested only against the empty marker.
    if (ValueAy[1] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (GFunction.CheckClamp(ValueAy[1], (int)eNpcOpMode.ActiveOneNpc, (int)eNpcOpMode.InvisibleOneNpc) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // Handles up to five NPC entries. Slot i holds the mode, i+5 the NPC id, i+10 and i+15 the x
    // and z position in thousandths, and i+20 the facing in thousandths. The first entry with an
    // empty mode or id ends the whole effect.
    for (int i = 1; i <= 5; i++)
    {
      if (ValueAy[i] == NULL_EFFECT_VALUE)
      {
        return;
      }

      if (ValueAy[i + 5] == NULL_EFFECT_VALUE)
      {
        return;
      }

      // The NPC is moved only when both coordinates are present. For example, 2500 and -1000 give
      // x 2.5 and z -1.0, with y set to 0.
      bool switchPos = ValueAy[i + 10] != NULL_EFFECT_VALUE && ValueAy[i + 15] != NULL_EFFECT_VALUE;
      bool switchVisible = ValueAy[i] == (byte)eNpcOpMode.ActiveOneNpc;

      if (switchPos == true)
      {
        NpcDataEx npcData = MonoSingleton<NpcManager>.Inst.GetNpc((ushort)ValueAy[i + 5]);
        // When a position is given but the NPC id is unknown, the rest of that entry, including
        // visibility and facing, is skipped, and the loop goes on to the next entry.
        if (npcData == null) continue;

        npcData.Position = new Vector3((float)ValueAy[i + 10] / 1000, 0, (float)ValueAy[i + 15] / 1000);
      }

      // ActiveOneNpc makes the NPC visible. Every other mode, including ones never range-checked
      // for later entries, hides it.
      if (switchVisible == true)
      {
        MonoSingleton<NpcManager>.Inst.NpcVisible((ushort)ValueAy[i + 5]);
      }
      else
      {
        MonoSingleton<NpcManager>.Inst.NpcInvisible((ushort)ValueAy[i + 5]);
      }

      if (ValueAy[i + 20] != NULL_EFFECT_VALUE)
      {
        // The facing value is divided by 1000 in integer arithmetic before NpcFaceTo, so 90500
        // gives 90.
        MonoSingleton<NpcManager>.Inst.NpcFaceTo((ushort)ValueAy[i + 5], ValueAy[i + 20] / 1000);
      }

    }
  }

  /// <summary>
  /// 效果219-NPC播放動畫
  /// </summary>
  void ResultEffect_219(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果219");

    // The first NPC id and the first animation must be present. After that, each of the five pairs
    // (NPC id in slot i, animation in slot i+5) plays only if both values are present; an
    // incomplete pair is skipped.
    if (ValueAy[1] == NULL_EFFECT_VALUE || ValueAy[6] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    for (int i = 1; i <= 5; i++)
    {
      if (ValueAy[i] == NULL_EFFECT_VALUE || ValueAy[i + 5] == NULL_EFFECT_VALUE)
      {
        continue;
      }

      MonoSingleton<NpcManager>.Inst.NpcPlayAnimator((ushort)ValueAy[i], ValueAy[i + 5]);
    }
  }

  /// <summary>
  /// 效果220-主角播放動畫
  /// </summary>
  void ResultEffect_220(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果220");

    if (ValueAy[2] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // The action number in slot 2 must be within EActNumber.Idle..Custom. It is cast through byte
    // to the enum and converted by GFunction.TransActToPlayAni before the local player plays it.
    if (GFunction.CheckClamp(ValueAy[2], (int)EActNumber.Idle, (int)EActNumber.Custom) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    MonoSingleton<PlayerManager>.Inst.Self.PlayAnimator(GFunction.TransActToPlayAni((EActNumber)(byte)ValueAy[2]));
  }

  /// <summary>
  /// 效果223-移動到指定地點
  /// </summary>
  void ResultEffect_223(EventContext context, ref int[] ValueAy)
  {
    // The move kind in slot 2 and the target in slot 6 are required, and the move kind must be 1
    // or 2.
    if (ValueAy[2] == NULL_EFFECT_VALUE ||
        ValueAy[6] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;

    }

    if (GFunction.CheckClamp(ValueAy[2], 1, 2) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }
    // Optional values default to 0: the type from slot 7, the NPC id from slot 8, and x and z from
    // slots 11 and 12 in thousandths. For example, 12345 becomes 12.345f.
    byte type = 0;
    if (ValueAy[7] != NULL_EFFECT_VALUE)
      type = (byte)ValueAy[7];

    ushort npcId = 0;
    if (ValueAy[8] != NULL_EFFECT_VALUE)
      npcId = (ushort)ValueAy[8];

    float x = 0;
    if (ValueAy[11] != NULL_EFFECT_VALUE)
      x = ValueAy[11] / 1000f;

    float z = 0;
    if (ValueAy[12] != NULL_EFFECT_VALUE)
      z = ValueAy[12] / 1000f;

    Singleton<GPlayerData>.Inst.MoveToTarget((ushort)ValueAy[6], x, z, type, npcId);
  }

  /// <summary>
  /// 效果224-NPC移動
  /// </summary>
  void ResultEffect_224(EventContext context, ref int[] ValueAy)
  {
    if (ValueAy[2] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // Handles five NPC moves, with the id in slot i, x in i+5 and z in i+10, for i from 6 to 10.
    // An entry with any empty value is skipped. The coordinates are divided by 1000 in integer
    // arithmetic before NpcMove, so 2500 gives 2.
    for (int i = 6; i <= 10; i++)
    {

      if (ValueAy[i] == NULL_EFFECT_VALUE || ValueAy[i + 5] == NULL_EFFECT_VALUE || ValueAy[i + 10] == NULL_EFFECT_VALUE)
      {
        continue;
      }

      MonoSingleton<NpcManager>.Inst.NpcMove((ushort)ValueAy[i], ValueAy[i + 5] / 1000, ValueAy[i + 10] / 1000);
    }
  }

  /// <summary>
  /// 效果229-面向程式決定
  /// </summary>
  void ResultEffect_229(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果229");

    if (ValueAy[1] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // A present switch other than eSwitch.ON ends the effect as run-end without turning the
    // player.
    if (ValueAy[1] != (int)eSwitch.ON)
    {
      context.State = eEventContextState.Ctxt_RunEnd;
      return;
    }

    if (GFunction.CheckClamp(ValueAy[2], 1, 8) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // Directions 1..8 map to 45-degree steps starting at 0: 1 gives 0, 3 gives 90 and 8 gives 315.
    ushort eularY = (ushort)((ValueAy[2] - 1) * 45);
    MonoSingleton<PlayerManager>.Inst.Self.FaceTo(eularY);
  }
  /// <summary>
  /// 效果230-非強制開戰鬥
  /// </summary>
  void ResultEffect_230(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果230");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果232-劇情結束
  /// </summary>
  void ResultEffect_232(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果232");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果233-創角引導
  /// </summary>
  void ResultEffect_233(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果233");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果234-跳轉圖層
  /// </summary>
  void ResultEffect_234(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果234");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果235-播放音效
  /// </summary>
  void ResultEffect_235(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果235");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果236-播放背景音樂
  /// </summary>
  void ResultEffect_236(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果236");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果239-關閉所有NPC點擊與動態
  /// </summary>
  void ResultEffect_239(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果239");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果240-關閉所有場景只允許相對移動
  /// </summary>
  void ResultEffect_240(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果240");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果241-開啟所有NPC點擊與動態
  /// </summary>
  void ResultEffect_241(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果241");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果244-開啟紅點教學
  /// </summary>
  void ResultEffect_244(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果244");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果245-關閉紅點教學
  /// </summary>
  void ResultEffect_245(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果245");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果246-開啟進階UI自動跳轉模式
  /// </summary>
  void ResultEffect_246(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果246");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果247-關閉進階UI自動跳轉模式
  /// </summary>
  void ResultEffect_247(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果247");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果248-屏蔽系統訊息
  /// </summary>
  void ResultEffect_248(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果248");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果249-開啟系統訊息
  /// </summary>
  void ResultEffect_249(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果249");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果251-開啟重複挑戰功能
  /// </summary>
  void ResultEffect_251(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果251");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果252-關閉重複挑戰功能
  /// </summary>
  void ResultEffect_252(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果252");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果259-移到門口動畫
  /// </summary>
  void ResultEffect_259(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果259");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果260-關閉地圖名
  /// </summary>
  void ResultEffect_260(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果260");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果261-鏡頭解鎖
  /// </summary>
  void ResultEffect_261(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果261");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果262-紅點解鎖
  /// </summary>
  void ResultEffect_262(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果262");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果263-設置戰鬥完成後處理
  /// </summary>
  void ResultEffect_263(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果263");
    // The server flag is set first. Then any pending path-find left by an earlier effect is
    // cleared before a new one may be set.
    ResultEffect_000(context, ref ValueAy);

    Singleton<GPlayerData>.Inst.ClearWaitPathFind();

    // A new path-find is set only when the NPC id in slot 8 is present, the move kind in slot 7 is
    // 1 or 2, and slots 6, 9 and 10 are filled. If slot 8 is set but a later check fails, the
    // method returns and the Npc notification at the end is not sent.
    if (ValueAy[8] != NULL_EFFECT_VALUE)
    {
      if (!GFunction.CheckClamp(ValueAy[7], 1, 2))
      {
        return;
      }
      if (ValueAy[6] == NULL_EFFECT_VALUE ||
          ValueAy[9] == NULL_EFFECT_VALUE ||
          ValueAy[10] == NULL_EFFECT_VALUE)
      {
        return;
      }

      // The wait condition defaults to Win and is replaced by slot 3 when that value is 0..2. The
      // coordinates in slots 9 and 10 are divided by 1000 in integer arithmetic, so 3500 gives 3.
      EWaitPathFindCond cond = EWaitPathFindCond.Win;
      if (GFunction.CheckClamp(ValueAy[3], 0, 2))
      {
        cond = (EWaitPathFindCond)(byte)ValueAy[3];
      }

      Singleton<GPlayerData>.Inst.SetWaitPathFind((ushort)ValueAy[6],
                                                         ValueAy[9] / 1000,
                                                         ValueAy[10] / 1000,
                                                         (byte)ValueAy[7],
                                                         (ushort)ValueAy[8],
                                                         cond);
    }

    // This line is reached only when slot 8 is empty or when the path-find was set.
    Singleton<NotifyManager>.Inst.Notify(ESimpleBattleNotify.Npc);
  }

  /// <summary>
  /// 效果264-等待本地任務成功
  /// </summary>
  void ResultEffect_264(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果264");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果265-進度條播放
  /// </summary>
  void ResultEffect_265(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果265");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果266-讀檔度條
  /// </summary>
  void ResultEffect_266(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果266");

    // The context waits while the progress bar runs. The time in slot 2 defaults to 1000, the slot
    // 3 value must be 0..16 or stays 0, and the caption text id in slot 5 is optional.
    context.State = eEventContextState.Ctxt_Wait;

    int time = 1000;
    if (CheckValueIsLegal(ValueAy[2]))
      time = ValueAy[2];

    byte pro = 0;
    if (GFunction.CheckClamp(ValueAy[3], 0, 16))
      pro = (byte)ValueAy[3];

    string str = string.Empty;
    if (CheckValueIsLegal(ValueAy[5]))
      str = GText.Get((uint)ValueAy[5]);

    Singleton<TSM_EventManager>.Inst.RunProgress(time, pro, str);
  }

  /// <summary>
  /// 效果267-幻影訓練師加入
  /// </summary>
  void ResultEffect_267(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果267");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果268-下一個系統開啟
  /// </summary>
  void ResultEffect_268(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果268");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果269-幻影訓練師離開
  /// </summary>
  void ResultEffect_269(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果269");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果270-禁止戰鬥
  /// </summary>
  void ResultEffect_270(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果270");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果271-徽章取得
  /// </summary>
  void ResultEffect_271(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果271");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果272-面板快捷
  /// </summary>
  void ResultEffect_272(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果272");

    // The UI number in slot 1 is required even when the train overview branch below runs, although
    // that branch does not use it.
    if (ValueAy[1] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // An empty or zero sub-page opens the UI numbered by slot 1, with parameters taken from slot 5
    // onward. Array.Copy reads 16 values, so ValueAy must have at least 21 slots or the copy
    // throws.
    if (ValueAy[2] == NULL_EFFECT_VALUE || ValueAy[2] == 0)
    {
      Array.Clear(paramAy, 0, paramAy.Length);
      Array.Copy(ValueAy, 5, paramAy, 0, paramAy.Length);

      MonoSingleton<UGUIManager>.Inst.NextPage(ValueAy[1], paramAy);
    }
    else
    {
      // Sub-pages 1 and 2 open two train overview pages. Other values do nothing and raise no
      // error.
      switch (ValueAy[2])
      {
        case 1:
          Singleton<TrainOverviewSys>.Inst.OpenUIPage(TrainOverviewSys.eUIPage.WarriorLvUp);
          break;
        case 2:
          Singleton<TrainOverviewSys>.Inst.OpenUIPage(TrainOverviewSys.eUIPage.WarriorRank);
          break;
        default:
          break;
      }
    }
  }

  /// <summary>
  /// 效果273-SE播放
  /// </summary>
  void ResultEffect_273(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果273");

    if (ValueAy[1] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }
    // The sound id in slot 1 is played once through MultimediaSys. The only check is for the empty
    // marker.
    MonoSingleton<MultimediaSys>.Inst.PlayAudio(ValueAy[1], MultimediaSys.PlayMode.PlayOneShot);
  }

  /// <summary>
  /// 效果289-開啟地圖
  /// </summary>
  void ResultEffect_289(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果289");

    ResultEffect_000(context, ref ValueAy);
  }
  /// <summary>
  /// 效果290-關閉地圖
  /// </summary>
  void ResultEffect_290(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果290");

    ResultEffect_000(context, ref ValueAy);

  }

  /// <summary>
  /// 效果291-開啟導航
  /// </summary>
  void ResultEffect_291(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果291");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果292-角色對話
  /// </summary>
  void ResultEffect_292(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果292");

    // The speaker kind in slot 1 is 1 for the local player or 2 for NPCs. The bubble time in slot
    // 3 must be 1..30000, and the text id in slot 2 must resolve to non-empty text.
    if (GFunction.CheckClamp(ValueAy[1], 1, 2) == false ||
        GFunction.CheckClamp(ValueAy[3], 1, 30000) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    string str = GText.Get((uint)ValueAy[2]);
    if (str == string.Empty)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }
    if (ValueAy[1] == 1)
    {
      MonoSingleton<PlayerManager>.Inst.Self.BubbleTalk(str, ValueAy[3]);
    }
    else
    {
      // NPC ids come from slots 6..10. Empty slots are skipped, so gaps between ids are allowed.
      for (int i = 6; i <= 10; i++)
      {
        if (ValueAy[i] == NULL_EFFECT_VALUE)
        {
          continue;
        }

        MonoSingleton<NpcManager>.Inst.NpcBubbleTalk((ushort)ValueAy[i], str, ValueAy[3]);
      }
    }
  }

  /// <summary>
  /// 效果293-解鎖轉場裝飾
  /// </summary>
  void ResultEffect_293(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果293");

    ResultEffect_000(context, ref ValueAy);
  }

  /// <summary>
  /// 效果296-加入或移除幻影訓練師(手機版)
  /// </summary>
  void ResultEffect_296(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果296");

    // Mode 0 clears all fake warriors. Mode 1 adds one after checking slots 2..5.
    if (GFunction.CheckClamp(ValueAy[1], 0, 1) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (ValueAy[1] == 0)
    {
      Singleton<GPlayerData>.Inst.ClearAllFakeWarrior();
    }
    else
    {
      if (CheckValueIsLegal(ValueAy[2]) == false)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }

      if (CheckValueIsLegal(ValueAy[3]) == false)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }

      if (GFunction.CheckClamp(ValueAy[4], 1, 5) == false)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }

      if (GFunction.CheckClamp(ValueAy[5], 1, 9) == false)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }

      // Slot 4 must be 1..5. Slot 5 must be 1..9 and is passed on reduced by one, so 1 becomes 0
      // and 9 becomes 8.
      Singleton<GPlayerData>.Inst.AddFakeWarrior((ushort)ValueAy[2], (ushort)ValueAy[3], (byte)ValueAy[4], (byte)(ValueAy[5]-1));
    }
  }

  /// <summary>
  /// 效果297-手機版用戶端戰鬥
  /// </summary>
  void ResultEffect_297(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果297");

    // Slots 1..8 are required. They become the byte fields of the sBattleLimit built below, in
    // slot order.
    for (int i = 1; i <= 8; ++i)
    {
      if (CheckValueIsLegal(ValueAy[i]) == false)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }
    }

    if (GFunction.CheckClamp(ValueAy[12], 1, 9) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }
    // Slots 12 and 13 must each be 1..9 and are stored reduced by one; for example, 4 becomes 3.
    byte attackWhoCL = (byte)(ValueAy[12] - 1);
    if (GFunction.CheckClamp(ValueAy[13], 1, 9) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }
    byte belongIndexCL = (byte)(ValueAy[13] - 1);

    ushort selfNpcId = 0;
    // The player's own NPC id depends on GPlayerData.Sex: 0 reads slot 14, and any other value
    // reads slot 15.
    if (Singleton<GPlayerData>.Inst.Sex == 0)
    {
      if (CheckValueIsLegal(ValueAy[14]) == false)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }
      selfNpcId = (ushort)ValueAy[14];
    }
    else
    {
      if (CheckValueIsLegal(ValueAy[15]) == false)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }
      selfNpcId = (ushort)ValueAy[15];
    }

    if (CheckValueIsLegal(ValueAy[11]) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }
    // Slot 11 gives the number of NPC ids, which follow from slot 16. With a count of 3, the ids
    // are read from slots 16, 17 and 18, and each must be present.
    int npcCount = ValueAy[11];
    for (int i = 16; i < 16 + npcCount; ++i)
    {
      if (CheckValueIsLegal(ValueAy[i]) == false)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }
    }

    // SendServer is cleared only after every check has passed, so a failed check leaves the server
    // flag as it was.
    context.SendServer = ESendServer.None;

    ushort[] npcIds = new ushort[npcCount];
    for (int i = 16; i < 16 + npcCount; ++i)
    {
      npcIds[i - 16] = (ushort)ValueAy[i];
    }

    sBattleLimit limit = new sBattleLimit();
    limit.ID = (byte)eBattleTeachKind.Common;
    limit.ShowWin = (byte)ValueAy[1];
    limit.ShowLose = (byte)ValueAy[2];
    limit.ReBattle = (byte)ValueAy[3];
    limit.Skip = (byte)ValueAy[4];
    limit.SpeedUp = (byte)ValueAy[5];
    limit.AutoKind = (byte)ValueAy[6];
    limit.LvEffect = (byte)ValueAy[7];
    limit.LoadKind = (byte)ValueAy[8];

    // Slots 21..25 repeat the path-find layout of effect 263, shifted by 15 (21 as 6, 22 as 7, 23
    // as 8, 24 and 25 as 9 and 10), without the wait condition. If slot 23 is set but a later
    // check fails, the method returns before SetClientBattle.
    Singleton<GPlayerData>.Inst.ClearWaitPathFind();
    if (ValueAy[23] != NULL_EFFECT_VALUE)
    {
      if (!GFunction.CheckClamp(ValueAy[22], 1, 2))
      {
        return;
      }
      if (ValueAy[21] == NULL_EFFECT_VALUE ||
          ValueAy[24] == NULL_EFFECT_VALUE ||
          ValueAy[25] == NULL_EFFECT_VALUE)
      {
        return;
      }

      Singleton<GPlayerData>.Inst.SetWaitPathFind((ushort)ValueAy[21],
                                                         ValueAy[24] / 1000,
                                                         ValueAy[25] / 1000,
                                                         (byte)ValueAy[22],
                                                         (ushort)ValueAy[23]);
    }


    // The client battle starts with the limits, the NPC count, both reduced indices, the own NPC
    // id and the id array.
    Singleton<TSM_EventManager>.Inst.SetClientBattle(limit, npcCount, attackWhoCL, belongIndexCL, selfNpcId, npcIds);
  }

  /// <summary>
  /// 效果298-傭兵教學
  /// </summary>
  void ResultEffect_298(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果298");
    // Uses the fixed teach id 65535, the top of the range that effect 199 accepts. No slots are
    // read.
    Singleton<TeachSys>.Inst.SetEventTeach(65535);
  }

  /// <summary>
  /// 效果299-設置旗標
  /// </summary>
  void ResultEffect_299(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果299");

    // The flag number in slot 1 must be 1..MAX_FLAG_VALUE. The switch in slot 2 must be 1, to add
    // the flag, or 0, to delete it.
    if (GFunction.CheckClamp(ValueAy[1], 1, (int)ConstValue.MAX_FLAG_VALUE) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (GFunction.CheckClamp(ValueAy[2], 0, 1) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }


    if (ValueAy[2] == 1)
    {
      Singleton<GPlayerData>.Inst.AddFlag((ushort)ValueAy[1]);
    }
    else
    {
      Singleton<GPlayerData>.Inst.DelFlag((ushort)ValueAy[1]);
    }
  }

  /// <summary>
  /// 效果301-UI_動畫組
  /// </summary>
  void ResultEffect_301(EventContext context, ref int[] ValueAy)
  {
    // With the auto dungeon switch on, the effect returns before any check or state change.
    if (MonoSingleton<AutoDungeonSys>.Inst.AutoSwitch) return;

    D.log("觸發效果301");

    if (GFunction.CheckClamp(ValueAy[1], 0, int.MaxValue) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // A PlayID of 0 from GetTweenPlay means no play was found for the id, and the effect fails.
    // Otherwise the play's whole TweenAy is added to the event sequence.
    sTweenPlay playAni = Singleton<GData>.Inst.GetTweenPlay((ushort)ValueAy[1]);
    if (playAni.PlayID == 0)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    Singleton<TSM_EventManager>.Inst.AddSequence(ref playAni.TweenAy);
  }

  /// <summary>
  /// 效果302-播放原創動畫
  /// </summary>
  void ResultEffect_302(EventContext context, ref int[] ValueAy)
  {
    // Builds one tween item from raw slots and shows it directly through TweenedItemSys, outside
    // the event sequence. Each slot is optional: an empty or out-of-range value leaves the field
    // as the sTweenedItem(false) constructor set it.
    sTweenedItem tweenedData = new sTweenedItem(false);
    if (ValueAy[1] != NULL_EFFECT_VALUE && GFunction.CheckClamp(ValueAy[1], 0, 65535))
      tweenedData.Sceneindex = (ushort)ValueAy[1];
    if (ValueAy[2] != NULL_EFFECT_VALUE && GFunction.CheckClamp(ValueAy[2], 0, 65535))
      tweenedData.targetindex = (ushort)ValueAy[2];
    if (ValueAy[3] != NULL_EFFECT_VALUE)
      tweenedData.duration = ValueAy[3];
    if (ValueAy[4] != NULL_EFFECT_VALUE)
      tweenedData.x1 = ValueAy[4];
    if (ValueAy[5] != NULL_EFFECT_VALUE)
      tweenedData.y1 = ValueAy[5];
    if (ValueAy[6] != NULL_EFFECT_VALUE)
      tweenedData.z1 = ValueAy[6];
    if (ValueAy[7] != NULL_EFFECT_VALUE)
      tweenedData.x2 = ValueAy[7];
    if (ValueAy[8] != NULL_EFFECT_VALUE)
      tweenedData.y2 = ValueAy[8];
    if (ValueAy[9] != NULL_EFFECT_VALUE)
      tweenedData.z2 = ValueAy[9];
    // The kind slots 10..14 are accepted only within their enum ranges. Slots 3..9 and 15..19 are
    // copied unchecked, with 15..19 going to param[0..4].
    if (ValueAy[10] != NULL_EFFECT_VALUE && GFunction.CheckClamp(ValueAy[10], (int)ETweenTargetKind.None, (int)ETweenTargetKind.Floor))
      tweenedData.RoleKind = (ETweenTargetKind)(byte)ValueAy[10];
    if (ValueAy[11] != NULL_EFFECT_VALUE && GFunction.CheckClamp(ValueAy[11], (int)ETweenTargetKind.None, (int)ETweenTargetKind.Floor))
      tweenedData.TargetKind = (ETweenTargetKind)(byte)ValueAy[11];
    if (ValueAy[12] != NULL_EFFECT_VALUE && GFunction.CheckClamp(ValueAy[12], (int)ETweenActionKind.None, (int)ETweenActionKind.DOEmpty))
      tweenedData.TweenActionKind = (ETweenActionKind)(byte)ValueAy[12];
    if (ValueAy[13] != NULL_EFFECT_VALUE && GFunction.CheckClamp(ValueAy[13], (int)ETweenActionCustomKind.None, (int)ETweenActionCustomKind.UnLock))
      tweenedData.TweenActionCustomKind = (ETweenActionCustomKind)(byte)ValueAy[13];
    if (ValueAy[14] != NULL_EFFECT_VALUE && GFunction.CheckClamp(ValueAy[14], (int)ETweenAddKind.Append, (int)ETweenAddKind.Join))
      tweenedData.AddKind = (ETweenAddKind)(byte)ValueAy[14];
    if (ValueAy[15] != NULL_EFFECT_VALUE)
      tweenedData.param[0] = ValueAy[15];
    if (ValueAy[16] != NULL_EFFECT_VALUE)
      tweenedData.param[1] = ValueAy[16];
    if (ValueAy[17] != NULL_EFFECT_VALUE)
      tweenedData.param[2] = ValueAy[17];
    if (ValueAy[18] != NULL_EFFECT_VALUE)
      tweenedData.param[3] = ValueAy[18];
    if (ValueAy[19] != NULL_EFFECT_VALUE)
      tweenedData.param[4] = ValueAy[19];

    Singleton<TweenedItemSys>.Inst.ShowTween(tweenedData);
  }

  /// <summary>
  /// 效果305-角色Show Hand(動畫)
  /// </summary>
  void ResultEffect_305(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果305");

    // The error path needs both the first NPC id and its on/off value to fail their checks. If
    // either one passes, the effect continues.
    if (GFunction.CheckClamp(ValueAy[6], 1, 65535) == false &&
        GFunction.CheckClamp(ValueAy[1], 0, 1) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // count records how many leading entries were queued, so the rotation and move passes below go
    // over the same entries.
    int count = 0;
    sTweenedItem npcMove = new sTweenedItem(false);

    //OFF先執行(主角另外OFF)
    for (int i = 1; i <= 5; i++)
    {

      // Entry i has its NPC id in slot i+5 and its on/off value in slot i. The first entry that
      // fails both checks ends the pass.
      if (GFunction.CheckClamp(ValueAy[i + 5], 1, 65535) == false &&
          GFunction.CheckClamp(ValueAy[i], 0, 1) == false)//不開不關
      {
        break;
      }
      else
      {
        count++;
      }

      npcMove.RoleKind = ETweenTargetKind.Npc;
      npcMove.Sceneindex = (ushort)ValueAy[i + 5];
      npcMove.TweenActionCustomKind = ETweenActionCustomKind.Invisible;
      npcMove.AddKind = ETweenAddKind.Append;
      // The on/off value travels in targetindex, together with the Invisible custom action.
      npcMove.targetindex = (ushort)ValueAy[i];
      Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);

    }

    //主角
    npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
    // A 100 ms empty step on the local player follows the invisible steps. The rotation and move
    // steps below are added after it with Join.
    npcMove.duration = 100;
    npcMove.TweenActionKind = ETweenActionKind.DOEmpty;
    npcMove.TweenActionCustomKind = ETweenActionCustomKind.None;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);

    //動作
    npcMove.RoleKind = ETweenTargetKind.Npc;
    npcMove.TweenActionCustomKind = ETweenActionCustomKind.None;
    npcMove.TweenActionKind = ETweenActionKind.DORotate;
    npcMove.AddKind = ETweenAddKind.Join;
    // The facing of entry k comes from slot k+20 as a Y rotation. Entries without a facing are
    // skipped but still count.
    for (int k = 1; k <= count; k++)
    {
      if (ValueAy[k + 20] == NULL_EFFECT_VALUE)
      {
        continue;
      }

      npcMove.Sceneindex = (ushort)ValueAy[k + 5];
      npcMove.duration = 0;
      npcMove.x1 = 0;
      npcMove.y1 = ValueAy[k + 20];
      npcMove.z1 = 0;

      Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);

    }

    npcMove.RoleKind = ETweenTargetKind.Npc;
    npcMove.TweenActionCustomKind = ETweenActionCustomKind.None;
    npcMove.TweenActionKind = ETweenActionKind.DOMove;
    npcMove.AddKind = ETweenAddKind.Join;

    // Positions come from slots j+10 and j+15. An entry missing either value is skipped.
    for (int j = 1; j <= count; j++)
    {

      if (ValueAy[j + 10] == NULL_EFFECT_VALUE || ValueAy[j + 15] == NULL_EFFECT_VALUE)
      {
        continue;
      }

      npcMove.Sceneindex = (ushort)ValueAy[j + 5];
      npcMove.x1 = ValueAy[j + 10];
      npcMove.y1 = 0;
      npcMove.z1 = ValueAy[j + 15];

      npcMove.duration = 0;//前面的先完成才有效果
      Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
    }

    int delay = 100;//最低完成
    if (ValueAy[26] != NULL_EFFECT_VALUE)
    {
      delay = ValueAy[26];
    }

    //主角(結束)
    npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
    // The closing empty step holds the sequence for the delay from slot 26, 100 ms by default. It
    // is added with Append, after the steps added with Join.
    npcMove.duration = delay;
    npcMove.TweenActionKind = ETweenActionKind.DOEmpty;
    npcMove.TweenActionCustomKind = ETweenActionCustomKind.None;
    npcMove.AddKind = ETweenAddKind.Append;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
  }

  /// <summary>
  /// 效果306-角色動作
  /// </summary>
  void ResultEffect_306(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果306");

    // As in effect 305, the error path needs both checks on the first entry to fail.
    if (GFunction.CheckClamp(ValueAy[1], 1, 65535) == false &&
        GFunction.CheckClamp(ValueAy[6], 0, 15) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // Speed comes from slot 12, defaults to 1, and is written into every animator step.
    int speed = 1;
    if (CheckValueIsLegal(ValueAy[12]))
    {
      speed = ValueAy[12];
    }
    sTweenedItem npcMove = new sTweenedItem(false);
    //播放動畫
    for (int i = 1; i <= 5; i++)
    {

      // Entry i pairs the NPC id in slot i with the animation number in slot i+5 (0..15). The
      // first entry that fails both checks ends the loop.
      if (GFunction.CheckClamp(ValueAy[i], 1, 65535) == false && GFunction.CheckClamp(ValueAy[i + 5], 0, 15) == false)
      {
        break;
      }

      npcMove.RoleKind = ETweenTargetKind.Npc;
      npcMove.Sceneindex = (ushort)ValueAy[i];
      npcMove.targetindex = (ushort)ValueAy[i + 5];
      npcMove.TweenActionCustomKind = ETweenActionCustomKind.Animator;
      npcMove.AddKind = ETweenAddKind.Append;
      npcMove.param[NpcTweenItem.EParamIndex.Speed] = speed;
      Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
    }

    int delay = 100;//最低等待時間
    if (ValueAy[11] != NULL_EFFECT_VALUE)
    {
      delay = ValueAy[11];
    }
    //主角
    npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
    // The closing wait uses slot 11, or 100 ms when that slot is empty.
    npcMove.duration = delay;
    npcMove.TweenActionKind = ETweenActionKind.DOEmpty;
    npcMove.TweenActionCustomKind = ETweenActionCustomKind.None;
    npcMove.AddKind = ETweenAddKind.Append;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
  }

  /// <summary>
  /// 效果307-角色播放動畫(受動作能力影響，及時停止)
  /// </summary>
  void ResultEffect_307(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果307");

    // Both the index in slot 1 (1..65535) and the animation in slot 2 (0..16) must pass. The step
    // is queued for SelfPlayer, with slot 1 stored in Sceneindex.
    if (GFunction.CheckClamp(ValueAy[1], 1, 65535) == false ||
        GFunction.CheckClamp(ValueAy[2], 0, 16) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    int speed = 1;
    // Speed comes from slot 4 and defaults to 1. The closing wait uses slot 3, 100 ms by default.
    if (CheckValueIsLegal(ValueAy[4]))
    {
      speed = ValueAy[4];
    }
    sTweenedItem npcMove = new sTweenedItem(false);

    npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
    npcMove.Sceneindex = (ushort)ValueAy[1];
    npcMove.targetindex = (ushort)ValueAy[2];
    npcMove.TweenActionCustomKind = ETweenActionCustomKind.Animator;
    npcMove.AddKind = ETweenAddKind.Append;
    npcMove.param[NpcTweenItem.EParamIndex.Speed] = speed;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);

    int delay = 100;//最低等待時間
    if (ValueAy[3] != NULL_EFFECT_VALUE)
    {
      delay = ValueAy[3];
    }
    //主角
    npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
    npcMove.duration = delay;
    npcMove.TweenActionKind = ETweenActionKind.DOEmpty;
    npcMove.TweenActionCustomKind = ETweenActionCustomKind.None;
    npcMove.AddKind = ETweenAddKind.Append;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
  }

  /// <summary>
  /// 效果308-角色表情(3d)
  /// </summary>
  void ResultEffect_308(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果308");

    // The error path needs the target kind, the slot 6 value and the key in slot 7 to fail
    // together. If any one of them passes, the effect continues.
    if (GFunction.CheckClamp(ValueAy[1], 1, 3) == false &&
        GFunction.CheckClamp(ValueAy[6], 1, 2) == false &&
        ValueAy[7] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    ushort key = (ushort)ValueAy[7];
    int form = 0;//預設形象開始
    if (ValueAy[8] != NULL_EFFECT_VALUE)
    {
      form = ValueAy[8];//型象改變時執行
    }
    int duration = 1000;//持續時間中有異動才調整
    if (ValueAy[9] != NULL_EFFECT_VALUE)
    {
      duration = ValueAy[9];
    }

    // The offset in slots 11..13 is used only when all three values are present; otherwise all
    // three stay 0.
    int hvx = 0, hvy = 0, hvz = 0;
    if (ValueAy[11] != NULL_EFFECT_VALUE && ValueAy[12] != NULL_EFFECT_VALUE && ValueAy[13] != NULL_EFFECT_VALUE)
    {
      hvx = ValueAy[11];
      hvy = ValueAy[12];
      hvz = ValueAy[13];
    }

    sTweenedItem npcMove = new sTweenedItem(false);
    npcMove.TweenActionCustomKind = ETweenActionCustomKind.Effect;
    npcMove.AddKind = ETweenAddKind.Append;
    npcMove.targetindex = key;
    // The slot 6 value goes to param[0] and the form from slot 8 is carried in y2. x2 and z2 are
    // zeroed.
    npcMove.param[0] = ValueAy[6];
    npcMove.duration = duration;
    npcMove.x1 = hvx;
    npcMove.y1 = hvy;
    npcMove.z1 = hvz;
    npcMove.x2 = 0;
    npcMove.y2 = form;
    npcMove.z2 = 0;
    // Target kind 1 is the local player, 2 is an NPC whose index is in slot 2, and 3 is no role.
    // Any other value returns before the closing wait is queued.
    if (ValueAy[1] == 1)
    {
      npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
      Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
    }
    else if (ValueAy[1] == 2)
    {
      npcMove.RoleKind = ETweenTargetKind.Npc;
      npcMove.Sceneindex = (ushort)ValueAy[2];
      Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
    }
    else if (ValueAy[1] == 3)//公用訊息
    {
      npcMove.RoleKind = ETweenTargetKind.None;
      Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
    }
    else
    {
      return;
    }

    int delay = 100;//執行時只有三個參數才會延遲，其他都是使用預設最低等待值
    if (ValueAy[10] != NULL_EFFECT_VALUE)
    {
      delay = ValueAy[10];
    }

    //主角
    npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
    // The closing wait uses slot 10, or 100 ms when that slot is empty.
    npcMove.duration = delay;
    npcMove.TweenActionKind = ETweenActionKind.DOEmpty;
    npcMove.TweenActionCustomKind = ETweenActionCustomKind.None;
    npcMove.AddKind = ETweenAddKind.Append;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
  }

  /// <summary>
  /// 效果309-角色PATH
  /// </summary>
  void ResultEffect_309(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果309");

    // The path mode in slot 2 must be 1..3, and the duration in slot 3 must be present. Mode 3
    // passes these checks but matches neither branch below, so nothing is queued.
    if (GFunction.CheckClamp(ValueAy[2], 1, 3) == false ||
        ValueAy[3] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // Defaults: the type from slot 27 is 1, the turn angle from slot 5 is -1, the speed from slot
    // 26 is 1, and the duration from slot 3 is 100.
    int type = 1;//預設走直線
    if (CheckValueIsLegal(ValueAy[27]))
    {
      type = ValueAy[27];
    }
    int turnAngle = -1;//預設360度
    if (CheckValueIsLegal(ValueAy[5]))
    {
      turnAngle = ValueAy[5];
    }
    int speed = 1;
    if (CheckValueIsLegal(ValueAy[26]))
    {
      speed = ValueAy[26];
    }
    int duration = 100;//最小值
    if (CheckValueIsLegal(ValueAy[3]))
    {
      duration = ValueAy[3];
    }

    if (ValueAy[2] == 1)
    {
      if (ValueAy[6] == NULL_EFFECT_VALUE ||
          ValueAy[16] == NULL_EFFECT_VALUE ||
          ValueAy[21] == NULL_EFFECT_VALUE)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }

      sTweenedItem npcMove = new sTweenedItem(false);
      int pathCount = -1;
      npcMove.RoleKind = ETweenTargetKind.Npc;
      npcMove.AddKind = ETweenAddKind.Append;
      npcMove.TweenActionCustomKind = ETweenActionCustomKind.DOPath;
      npcMove.TweenActionKind = ETweenActionKind.None;
      npcMove.duration = duration;
      npcMove.param[NpcTweenItem.EParamIndex.PathTurnAngle] = turnAngle;
      npcMove.param[NpcTweenItem.EParamIndex.Speed] = speed;
      // pathCount ends as the offset of the last complete point, counted from slot 6. Example:
      // complete points at 6, 7 and 8, with 9 empty, give pathCount 2, so the loop below visits 6
      // through 8.
      for (int k = 6; k <= 10; k++)
      {
        if (ValueAy[k] == NULL_EFFECT_VALUE || ValueAy[k + 10] == NULL_EFFECT_VALUE || ValueAy[k + 15] == NULL_EFFECT_VALUE)
        {
          break;
        }
        pathCount++;
      }
      // Each point queues one path step, with the NPC index from slot l and x and z from slots
      // l+10 and l+15. Only the last point gets the path type in param[0].
      for (int l = 6; l <= 6 + pathCount; l++)
      {
        if (ValueAy[l] == NULL_EFFECT_VALUE || ValueAy[l + 10] == NULL_EFFECT_VALUE || ValueAy[l + 15] == NULL_EFFECT_VALUE)
        {
          break;
        }
        npcMove.Sceneindex = (ushort)ValueAy[l];
        npcMove.x1 = ValueAy[l + 10];
        npcMove.z1 = ValueAy[l + 15];
        if (l == 6 + pathCount)
        {
          npcMove.param[0] = type;
        }
        Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
      }
      int delayValuea = 100;//最小值
      if (ValueAy[4] != NULL_EFFECT_VALUE)
      {
        delayValuea = ValueAy[4];
      }

      // The closing wait uses slot 4, 100 ms by default.
      npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
      npcMove.duration = delayValuea;
      npcMove.TweenActionKind = ETweenActionKind.DOEmpty;
      npcMove.TweenActionCustomKind = ETweenActionCustomKind.None;
      npcMove.AddKind = ETweenAddKind.Append;
      Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
    }
    else if (ValueAy[2] == 2)
    {
      if (ValueAy[6] == NULL_EFFECT_VALUE || ValueAy[11] == NULL_EFFECT_VALUE)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }

      sTweenedItem npcMove = new sTweenedItem(false);
      int pathCount = -1;
      npcMove.RoleKind = ETweenTargetKind.Npc;
      npcMove.AddKind = ETweenAddKind.Append;
      npcMove.TweenActionCustomKind = ETweenActionCustomKind.DOPath;
      npcMove.TweenActionKind = ETweenActionKind.None;
      npcMove.duration = duration;
      npcMove.param[NpcTweenItem.EParamIndex.PathTurnAngle] = turnAngle;
      npcMove.param[NpcTweenItem.EParamIndex.Speed] = speed;

      // Mode 2 counts points by slots 6..10 only. Each point's x and z come from the current
      // position of the NPC whose id is in slot l+5, scaled to thousandths; for example, x 2.5
      // becomes 2500.
      for (int k = 6; k <= 10; k++)
      {

        if (ValueAy[k] == NULL_EFFECT_VALUE)
        {
          break;
        }
        pathCount++;
      }

      for (int l = 6; l <= 6 + pathCount; l++)
      {

        if (ValueAy[l] == NULL_EFFECT_VALUE)
        {
          break;
        }

        // GetNpc can return null for an unknown id. Such a point is skipped.
        NpcDataEx data = MonoSingleton<NpcManager>.Inst.GetNpc((ushort)ValueAy[l + 5]);
        if (data == null) continue;
        npcMove.Sceneindex = (ushort)ValueAy[l];
        npcMove.x1 = (int)(data.Position.x * 1000.0f);
        npcMove.z1 = (int)(data.Position.z * 1000.0f);
        // If the last point's NPC is not found, the loop continues past it, and no step carries
        // the path type.
        if (l == 6 + pathCount)
        {
          npcMove.param[0] = type;
        }

        Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
      }

      int delayValuea = 100;//最小值
      if (ValueAy[4] != NULL_EFFECT_VALUE)
      {
        delayValuea = ValueAy[4];
      }

      npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
      npcMove.duration = delayValuea;
      npcMove.TweenActionKind = ETweenActionKind.DOEmpty;
      npcMove.TweenActionCustomKind = ETweenActionCustomKind.None;
      npcMove.AddKind = ETweenAddKind.Append;
      Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
    }
  }

  /// <summary>
  /// 效果310-角色朝向
  /// </summary>
  void ResultEffect_310(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果310");

    // The mode in slot 1 is 1 for the local player or 2 for NPCs. The rotation duration in slot 3
    // is required in both modes.
    if (GFunction.CheckClamp(ValueAy[1], 1, 2) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (ValueAy[3] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (ValueAy[1] == 1)
    {
      if (ValueAy[11] == NULL_EFFECT_VALUE)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }

      // Player mode rotates to the Y angle in slot 11 over the slot 3 duration, then waits for the
      // slot 4 time, 100 ms by default.
      sTweenedItem npcMove = new sTweenedItem(false);

      npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
      npcMove.duration = ValueAy[3];
      npcMove.TweenActionKind = ETweenActionKind.DORotate;
      npcMove.AddKind = ETweenAddKind.Append;
      npcMove.x1 = 0;
      npcMove.y1 = ValueAy[11];
      npcMove.z1 = 0;
      Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);

      int delay = 100;
      if (ValueAy[4] != NULL_EFFECT_VALUE)
      {
        delay = ValueAy[4];
      }

      //主角
      npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
      npcMove.duration = delay;
      npcMove.TweenActionKind = ETweenActionKind.DOEmpty;
      npcMove.TweenActionCustomKind = ETweenActionCustomKind.None;
      npcMove.AddKind = ETweenAddKind.Append;
      Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
    }
    else
    {
      if (ValueAy[6] == NULL_EFFECT_VALUE || ValueAy[11] == NULL_EFFECT_VALUE)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }

      // NPC mode first queues a 100 ms empty step on the player, then adds each NPC rotation with
      // Join. Pairs come from slots i and i+5 for i from 6 to 10, ending at the first incomplete
      // pair.
      sTweenedItem npcMove = new sTweenedItem(false);

      npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
      npcMove.duration = 100;//最低等待時間
      npcMove.TweenActionKind = ETweenActionKind.DOEmpty;
      npcMove.TweenActionCustomKind = ETweenActionCustomKind.None;
      Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);

      npcMove.RoleKind = ETweenTargetKind.Npc;
      npcMove.duration = ValueAy[3];
      npcMove.TweenActionKind = ETweenActionKind.DORotate;
      npcMove.AddKind = ETweenAddKind.Join;

      for (int i = 6; i <= 10; i++)
      {

        if (ValueAy[i] == NULL_EFFECT_VALUE || ValueAy[i + 5] == NULL_EFFECT_VALUE)
        {
          break;
        }
        npcMove.Sceneindex = (ushort)ValueAy[i];
        npcMove.x1 = 0;
        npcMove.y1 = ValueAy[i + 5];
        npcMove.z1 = 0;
        Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
      }
      int delay = 100;//最低等待時間
      if (ValueAy[4] != NULL_EFFECT_VALUE)
      {
        delay = ValueAy[4];
      }
      //主角
      npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
      npcMove.duration = delay;
      npcMove.TweenActionKind = ETweenActionKind.DOEmpty;
      npcMove.TweenActionCustomKind = ETweenActionCustomKind.None;
      npcMove.AddKind = ETweenAddKind.Append;
      Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
    }
  }
  /// <summary>
  /// 效果311-角色頭上泡泡音
  /// </summary>
  void ResultEffect_311(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果311");

    // Mode 1 targets the local player and mode 2 targets NPCs. The text id in slot 2 and the
    // duration in slot 3 are required.
    if (GFunction.CheckClamp(ValueAy[1], 1, 2) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (ValueAy[2] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (ValueAy[3] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    sTweenedItem npcMove = new sTweenedItem(false);
    npcMove.AddKind = ETweenAddKind.Append;
    npcMove.TweenActionCustomKind = ETweenActionCustomKind.BubbleTalk;
    npcMove.param[0] = ValueAy[2];
    npcMove.duration = ValueAy[3];

    if (ValueAy[1] == 1)
    {
      npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
      Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
    }
    else
    {
      npcMove.RoleKind = ETweenTargetKind.Npc;

      // NPC indices are read from slots 6 through 9, ending at the first empty one. Each NPC gets
      // the same bubble step.
      for (int i = 6; i < 10; i++)
      {
        if (ValueAy[i] == NULL_EFFECT_VALUE)
          break;
        npcMove.Sceneindex = (ushort)ValueAy[i];
        Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
      }
    }

    // The closing wait uses slot 4, 100 ms by default.
    int delay = 100;
    if (ValueAy[4] != NULL_EFFECT_VALUE)
    {
      delay = ValueAy[4];
    }

    //主角(結束)
    npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
    npcMove.duration = delay;
    npcMove.TweenActionKind = ETweenActionKind.DOEmpty;
    npcMove.TweenActionCustomKind = ETweenActionCustomKind.None;
    npcMove.AddKind = ETweenAddKind.Append;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);

  }
  /// <summary>
  /// 效果312-等待
  /// </summary>
  void ResultEffect_312(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果312");

    if (ValueAy[1] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // A wait of the slot 1 value is queued as a DOAddInterval step on the player. No closing empty
    // step is added.
    sTweenedItem npcMove = new sTweenedItem(false);
    npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
    npcMove.duration = ValueAy[1];
    npcMove.AddKind = ETweenAddKind.Append;
    npcMove.TweenActionKind = ETweenActionKind.DOAddInterval;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
  }

  /// <summary>
  /// 效果313-轉戰鬥
  /// </summary>
  void ResultEffect_313(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果313");

    // The battle switch runs only while the event sequence is active. Otherwise the effect returns
    // without changing state.
    if (Singleton<TSM_EventManager>.Inst.isSequenceActivate == false) return;

    // With auto dungeon on, the sequence is skipped and no battle UI is opened.
    if (MonoSingleton<AutoDungeonSys>.Inst.AutoSwitch)
    {
      Singleton<TSM_EventManager>.Inst.SkipSequence();
      return;
    }

    bool switchPlayerPos = false;
    bool switchPlayerAngle = false;

    float x = 0;
    float z = 0;
    ushort angle = 0;

    // x is read first, but the position changes only when both slot 3 and slot 4 are present. The
    // angle in slot 5 is in thousandths of a degree, 0..360000; for example, 90000 becomes 90.
    if (CheckValueIsLegal(ValueAy[3]))
    {
      x = ValueAy[3];
      if (CheckValueIsLegal(ValueAy[4]))
      {
        z = ValueAy[4];
        switchPlayerPos = true;
      }
    }

    if (GFunction.CheckClamp(ValueAy[5], 0, 360 * 1000))
    {
      angle = (ushort)(ValueAy[5] / 1000);
      switchPlayerAngle = true;
    }

    //更改主角位置
    if (switchPlayerPos)
    {
      // Position values are in thousandths; for example, 2500 becomes 2.5. y is set to 0.
      x = x / 1000;
      z = z / 1000;
      MonoSingleton<PlayerManager>.Inst.Self.Position = new Vector3(x, 0, z);
    }

    //更改主角面向
    if (switchPlayerAngle)
    {
      MonoSingleton<PlayerManager>.Inst.Self.FaceTo(angle);
    }

    // The kill hook is set before the intervals are appended and before the context starts waiting
    // on the transform UI.
    Singleton<TSM_EventManager>.Inst.SetSequenceOnKill();

    context.WatchUI = (int)eMDParam.UI_52;
    context.State = eEventContextState.Ctxt_Wait;

    //hide ui to prepare battle
    if (ValueAy[2] != (byte)eBattleSpecMode.FadeOutToWin)
    {

      // Unless slot 2 is FadeOutToWin, intervals of 1 and 2 seconds are appended, and the first
      // one is passed true.
      Singleton<TSM_EventManager>.Inst.AppendInterval(1.0f, true);
      Singleton<TSM_EventManager>.Inst.AppendInterval(2.0f);
    }

    // The main UI is restored and UI_2 is closed before the loading UI and the transform UI are
    // opened. The transform UI receives slots 6 and 2.
    MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
    MonoSingleton<UGUIManager>.Inst.CloseUI((int)eMDParam.UI_2, true);

    //open battle loading ui
    MonoSingleton<UGUIManager>.Inst.OpenUI((int)eMDParam.UI_8);

    //open transform ui
    MonoSingleton<UGUIManager>.Inst.OpenUI((int)eMDParam.UI_52, ValueAy[6], ValueAy[2]);
  }

  /// <summary>
  /// 效果314-螢幕震動
  /// </summary>
  void ResultEffect_314(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果314");

    // The strength must be 1..50, the vibrato 0..180, and the shake vector in slots 6..8 must be
    // present.
    if (GFunction.CheckClamp(ValueAy[1], 1, 50) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }
    if (GFunction.CheckClamp(ValueAy[2], 0, 180) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }
    if (ValueAy[6] == NULL_EFFECT_VALUE || ValueAy[7] == NULL_EFFECT_VALUE || ValueAy[8] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // Slot 5 defaults to 1 and is stored under IgnoreScenarioSpeedScale.
    int quake = 1;
    if (CheckValueIsLegal(ValueAy[5]))
    {
      quake = ValueAy[5];
    }

    sTweenedItem npcMove = new sTweenedItem(false);

    npcMove.AddKind = ETweenAddKind.Append;

    //主畫面解鎖
    npcMove.RoleKind = ETweenTargetKind.Camera;
    npcMove.TweenActionCustomKind = ETweenActionCustomKind.CameraUnLock;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);

    npcMove.TweenActionCustomKind = ETweenActionCustomKind.None;
    npcMove.TweenActionKind = ETweenActionKind.DOShake;
    // The shake takes its duration from slot 3 and its vector from x2, y2 and z2. x1, y1 and z1
    // stay as constructed.
    npcMove.duration = ValueAy[3];
    npcMove.x2 = ValueAy[6];
    npcMove.y2 = ValueAy[7];
    npcMove.z2 = ValueAy[8];
    npcMove.param[CameraTweenItem.EParamIndex.Strength] = ValueAy[1];
    npcMove.param[CameraTweenItem.EParamIndex.Vibrato] = ValueAy[2];
    npcMove.param[CameraTweenItem.EParamIndex.IgnoreScenarioSpeedScale] = quake;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);

    int delay = 100;//最低等待時間
    if (ValueAy[4] != NULL_EFFECT_VALUE)
    {
      delay = ValueAy[4];
    }

    npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
    // The closing wait uses slot 4, 100 ms by default.
    npcMove.duration = delay;
    npcMove.TweenActionKind = ETweenActionKind.DOEmpty;
    npcMove.TweenActionCustomKind = ETweenActionCustomKind.None;
    npcMove.AddKind = ETweenAddKind.Append;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);
  }

  /// <summary>
  /// 效果315-相對路徑
  /// </summary>
  void ResultEffect_315(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果315");

    // Mode 1 walks the player to x and z from slots 7 and 8. Mode 2 walks the player to a visible
    // NPC's position. Both end with the wait from slot 3.
    if (GFunction.CheckClamp(ValueAy[1], 1, 2) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    int delay = 100;//最低等待時間
    // Defaults: wait 100, turn angle -1, speed 1 and path type 1, read from slots 3, 4, 5 and 9.
    if (CheckValueIsLegal(ValueAy[3]))
    {
      delay = ValueAy[3];
    }

    int turnAngle = -1;//預設360度
    if (CheckValueIsLegal(ValueAy[4]))
    {
      turnAngle = ValueAy[4];
    }

    int speed = 1;
    if (CheckValueIsLegal(ValueAy[5]))
    {
      speed = ValueAy[5];
    }

    int type = 1;
    if (CheckValueIsLegal(ValueAy[9]))
    {
      type = ValueAy[9];
    }

    if (ValueAy[1] == 1)
    {
      if (ValueAy[7] == NULL_EFFECT_VALUE || ValueAy[8] == NULL_EFFECT_VALUE)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }

      sTweenedItem playerMove = new sTweenedItem(false);
      playerMove.RoleKind = ETweenTargetKind.SelfPlayer;
      playerMove.AddKind = ETweenAddKind.Append;
      playerMove.TweenActionCustomKind = ETweenActionCustomKind.DOPath;
      playerMove.TweenActionKind = ETweenActionKind.None;
      playerMove.x1 = ValueAy[7];
      playerMove.z1 = ValueAy[8];
      playerMove.targetindex = 0;
      playerMove.duration = 0;
      playerMove.param[NpcTweenItem.EParamIndex.PathType] = type;
      playerMove.param[NpcTweenItem.EParamIndex.PathTurnAngle] = turnAngle;
      playerMove.param[NpcTweenItem.EParamIndex.Speed] = speed;
      Singleton<TSM_EventManager>.Inst.AddSequence(ref playerMove);

      playerMove.RoleKind = ETweenTargetKind.SelfPlayer;
      playerMove.duration = delay;
      playerMove.TweenActionKind = ETweenActionKind.DOEmpty;
      playerMove.TweenActionCustomKind = ETweenActionCustomKind.None;
      playerMove.AddKind = ETweenAddKind.Append;
      Singleton<TSM_EventManager>.Inst.AddSequence(ref playerMove);
    }
    else if (ValueAy[1] == 2)
    {
      if (ValueAy[6] == NULL_EFFECT_VALUE)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }

      sTweenedItem playerMove = new sTweenedItem(false);

      NpcDataEx npcdata = MonoSingleton<NpcManager>.Inst.GetNpc((ushort)ValueAy[6]);
      // A missing or hidden NPC fails the effect before anything is queued.
      if (npcdata == null || npcdata.Visible == false)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }

      playerMove.RoleKind = ETweenTargetKind.SelfPlayer;
      playerMove.AddKind = ETweenAddKind.Append;
      playerMove.TweenActionCustomKind = ETweenActionCustomKind.DOPath;
      playerMove.TweenActionKind = ETweenActionKind.None;

      // The NPC position is scaled to thousandths, so z -1.25 becomes -1250, the same units as the
      // raw slot values of mode 1.
      playerMove.x1 = (int)(npcdata.Position.x * 1000.0f);
      playerMove.z1 = (int)(npcdata.Position.z * 1000.0f);
      playerMove.targetindex = 0;
      playerMove.duration = 0;
      playerMove.param[NpcTweenItem.EParamIndex.PathType] = type;
      playerMove.param[NpcTweenItem.EParamIndex.PathTurnAngle] = turnAngle;
      playerMove.param[NpcTweenItem.EParamIndex.Speed] = speed;
      Singleton<TSM_EventManager>.Inst.AddSequence(ref playerMove);

      playerMove.RoleKind = ETweenTargetKind.SelfPlayer;
      playerMove.duration = delay;
      playerMove.TweenActionKind = ETweenActionKind.DOEmpty;
      playerMove.TweenActionCustomKind = ETweenActionCustomKind.None;
      playerMove.AddKind = ETweenAddKind.Append;
      Singleton<TSM_EventManager>.Inst.AddSequence(ref playerMove);
    }
  }

  /// <summary>
  /// 效果316-主角移動(相對位置)
  /// </summary>
  void ResultEffect_316(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果316");

    // The duration defaults to 1000 and the closing wait to 100. The move target in slots 6..8 is
    // required and passed raw to a DOMove step on the player.
    int duration = 1000;
    if (ValueAy[1] != NULL_EFFECT_VALUE)
    {
      duration = ValueAy[1];
    }

    int delay = 100;//最低等待時間
    if (ValueAy[2] != NULL_EFFECT_VALUE)
    {
      delay = ValueAy[2];
    }

    if (ValueAy[6] == NULL_EFFECT_VALUE ||
        ValueAy[7] == NULL_EFFECT_VALUE ||
        ValueAy[8] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    sTweenedItem playerMove = new sTweenedItem(false);
    playerMove.RoleKind = ETweenTargetKind.SelfPlayer;
    playerMove.AddKind = ETweenAddKind.Append;
    playerMove.TweenActionCustomKind = ETweenActionCustomKind.None;
    playerMove.TweenActionKind = ETweenActionKind.DOMove;
    playerMove.x1 = ValueAy[6];
    playerMove.y1 = ValueAy[7];
    playerMove.z1 = ValueAy[8];
    playerMove.duration = duration;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref playerMove);

    playerMove.RoleKind = ETweenTargetKind.SelfPlayer;
    playerMove.duration = delay;
    playerMove.TweenActionKind = ETweenActionKind.DOEmpty;
    playerMove.TweenActionCustomKind = ETweenActionCustomKind.None;
    playerMove.AddKind = ETweenAddKind.Append;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref playerMove);
  }

  /// <summary>
  /// 效果317-圖層動畫(淡入淡出)
  /// </summary>
  void ResultEffect_317(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果317");

    // Slot 1 is the fade duration and slot 4 the closing wait, both 100 by default. All eight
    // colour slots, 6..9 and 11..14, are required.
    int delay = 100;//最低等待時間
    if (CheckValueIsLegal(ValueAy[1]))
    {
      delay = ValueAy[1];
    }

    int delayValuea = 100;
    if (CheckValueIsLegal(ValueAy[4]))
    {
      delayValuea = ValueAy[4];
    }

    if (CheckValueIsLegal(ValueAy[6]) == false ||
        CheckValueIsLegal(ValueAy[7]) == false ||
        CheckValueIsLegal(ValueAy[8]) == false ||
        CheckValueIsLegal(ValueAy[9]) == false ||
        CheckValueIsLegal(ValueAy[11]) == false ||
        CheckValueIsLegal(ValueAy[12]) == false ||
        CheckValueIsLegal(ValueAy[13]) == false ||
        CheckValueIsLegal(ValueAy[14]) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }


    sTweenedItem npcMove = new sTweenedItem(false);
    npcMove.RoleKind = ETweenTargetKind.None;
    npcMove.TweenActionCustomKind = ETweenActionCustomKind.DOFade;
    // The start colour goes to x1, y1 and z1 plus the Start parameter. The end colour goes to x2,
    // y2 and z2 plus the End parameter.
    npcMove.x1 = ValueAy[6];
    npcMove.y1 = ValueAy[7];
    npcMove.z1 = ValueAy[8];
    npcMove.param[FadeTweenItem.EParamIndex.Start] = ValueAy[9];
    npcMove.x2 = ValueAy[11];
    npcMove.y2 = ValueAy[12];
    npcMove.z2 = ValueAy[13];
    npcMove.param[FadeTweenItem.EParamIndex.End] = ValueAy[14];
    npcMove.duration = delay;
    // The fade type defaults to UI. A slot 2 value from Scene+1 up to Max selects the type one
    // below it; for example, Scene+1 selects Scene.
    npcMove.param[0] = (int)FadeTweenItem.EFadeType.UI;
    if (GFunction.CheckClamp(ValueAy[2], (byte)(FadeTweenItem.EFadeType.Scene) + 1, (byte)(FadeTweenItem.EFadeType.Max)))
    {
      npcMove.param[0] = ValueAy[2] - 1;
    }
    Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);



    npcMove.RoleKind = ETweenTargetKind.SelfPlayer;
    npcMove.duration = delayValuea;
    npcMove.TweenActionKind = ETweenActionKind.DOEmpty;
    npcMove.TweenActionCustomKind = ETweenActionCustomKind.None;
    npcMove.AddKind = ETweenAddKind.Append;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref npcMove);

  }

  /// <summary>
  /// 效果318-移動鏡頭
  /// </summary>
  void ResultEffect_318(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果318");

    // Slot 3 is the move duration and slot 4 the closing wait, each 100 by default. A target kind
    // of 0..2 in slot 1 turns the main move into DOLookAtMove.
    int delay = 100;//最低等待時間
    if (CheckValueIsLegal(ValueAy[3]))
    {
      delay = ValueAy[3];
    }

    int delayValuea = 100;
    if (CheckValueIsLegal(ValueAy[4]))
    {
      delayValuea = ValueAy[4];
    }

    bool isNeedLookAtMove = false;
    if (GFunction.CheckClamp(ValueAy[1], 0, 2))
    {
      isNeedLookAtMove = true;
    }

    //move
    sTweenedItem scenarioCamera = new sTweenedItem(false);

    // The camera is unlocked first, then placed at once (duration 0) at the start position from
    // slots 11..13.
    scenarioCamera.AddKind = ETweenAddKind.Append;
    scenarioCamera.RoleKind = ETweenTargetKind.Camera;
    scenarioCamera.TweenActionCustomKind = ETweenActionCustomKind.CameraUnLock;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref scenarioCamera);

    scenarioCamera.RoleKind = ETweenTargetKind.Camera;
    scenarioCamera.TweenActionCustomKind = ETweenActionCustomKind.None;
    scenarioCamera.TweenActionKind = ETweenActionKind.DOMove;
    scenarioCamera.duration = 0;

    if (CheckValueIsLegal(ValueAy[11]))
    {
      scenarioCamera.x1 = ValueAy[11];
    }
    if (CheckValueIsLegal(ValueAy[12]))
    {
      scenarioCamera.y1 = ValueAy[12];
    }
    if (CheckValueIsLegal(ValueAy[13]))
    {
      scenarioCamera.z1 = ValueAy[13];
    }

    Singleton<TSM_EventManager>.Inst.AddSequence(ref scenarioCamera);

    if (isNeedLookAtMove)
      scenarioCamera.TweenActionKind = ETweenActionKind.DOLookAtMove;
    else
      scenarioCamera.TweenActionKind = ETweenActionKind.DOMove;


    // Slot 1 picks the target kind: 0 is the player, 1 an NPC, 2 the floor, and anything else
    // none.
    switch (ValueAy[1])
    {
      case 0:
        scenarioCamera.TargetKind = ETweenTargetKind.SelfPlayer;
        break;
      case 1:
        scenarioCamera.TargetKind = ETweenTargetKind.Npc;
        break;
      case 2:
        scenarioCamera.TargetKind = ETweenTargetKind.Floor;
        break;
      default:
        scenarioCamera.TargetKind = ETweenTargetKind.None;
        break;
    }

    if (CheckValueIsLegal(ValueAy[2]))
    {
      scenarioCamera.targetindex = (ushort)ValueAy[2];
    }
    // End coordinates from slots 16..18 replace the start values. An empty slot keeps the start
    // value carried over from the previous step.
    if (CheckValueIsLegal(ValueAy[16]))
    {
      scenarioCamera.x1 = ValueAy[16];
    }
    if (CheckValueIsLegal(ValueAy[17]))
    {
      scenarioCamera.y1 = ValueAy[17];
    }
    if (CheckValueIsLegal(ValueAy[18]))
    {
      scenarioCamera.z1 = ValueAy[18];
    }

    // Slots 5 and 6 are copied without checks into the DashOffset and IgnoreScenarioSpeedScale
    // parameters.
    scenarioCamera.param[CameraTweenItem.EParamIndex.DashOffset] = ValueAy[5];
    scenarioCamera.param[CameraTweenItem.EParamIndex.IgnoreScenarioSpeedScale] = ValueAy[6];
    scenarioCamera.duration = delay;

    Singleton<TSM_EventManager>.Inst.AddSequence(ref scenarioCamera);


    scenarioCamera.RoleKind = ETweenTargetKind.SelfPlayer;
    scenarioCamera.duration = delayValuea;
    scenarioCamera.TweenActionKind = ETweenActionKind.DOEmpty;
    scenarioCamera.TweenActionCustomKind = ETweenActionCustomKind.None;
    scenarioCamera.AddKind = ETweenAddKind.Append;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref scenarioCamera);
  }
  /// <summary>
  /// 效果319-旋轉鏡頭
  /// </summary>
  void ResultEffect_319(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果319");

    // Slot 1 is the rotation duration and slot 2 the closing wait. The camera is unlocked, set at
    // once to the start angles in slots 6..8, then rotated over the duration to slots 11..13; an
    // empty end slot keeps its start value. Slots 3 and 4 go unchecked to DashOffset and
    // IgnoreScenarioSpeedScale.
    int delay = 100;//最低等待時間
    if (CheckValueIsLegal(ValueAy[1]))
    {
      delay = ValueAy[1];
    }
    int delayValuea = 100;
    if (CheckValueIsLegal(ValueAy[2]))
    {
      delayValuea = ValueAy[2];
    }

    //move
    sTweenedItem scenarioCamera = new sTweenedItem(false);

    scenarioCamera.AddKind = ETweenAddKind.Append;

    //Camera
    scenarioCamera.RoleKind = ETweenTargetKind.Camera;
    scenarioCamera.TweenActionCustomKind = ETweenActionCustomKind.CameraUnLock;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref scenarioCamera);

    scenarioCamera.TweenActionKind = ETweenActionKind.DORotate;
    scenarioCamera.TweenActionCustomKind = ETweenActionCustomKind.None;
    scenarioCamera.duration = 0;

    if (CheckValueIsLegal(ValueAy[6]))
    {
      scenarioCamera.x1 = ValueAy[6];
    }
    if (CheckValueIsLegal(ValueAy[7]))
    {
      scenarioCamera.y1 = ValueAy[7];
    }
    if (CheckValueIsLegal(ValueAy[8]))
    {
      scenarioCamera.z1 = ValueAy[8];
    }

    Singleton<TSM_EventManager>.Inst.AddSequence(ref scenarioCamera);

    scenarioCamera.TweenActionKind = ETweenActionKind.DORotate;
    scenarioCamera.TweenActionCustomKind = ETweenActionCustomKind.None;


    if (CheckValueIsLegal(ValueAy[11]))
    {
      scenarioCamera.x1 = ValueAy[11];
    }
    if (CheckValueIsLegal(ValueAy[12]))
    {
      scenarioCamera.y1 = ValueAy[12];
    }
    if (CheckValueIsLegal(ValueAy[13]))
    {
      scenarioCamera.z1 = ValueAy[13];
    }

    scenarioCamera.param[CameraTweenItem.EParamIndex.DashOffset] = ValueAy[3];
    scenarioCamera.param[CameraTweenItem.EParamIndex.IgnoreScenarioSpeedScale] = ValueAy[4];
    scenarioCamera.duration = delay;

    Singleton<TSM_EventManager>.Inst.AddSequence(ref scenarioCamera);


    scenarioCamera.RoleKind = ETweenTargetKind.SelfPlayer;
    scenarioCamera.duration = delayValuea;
    scenarioCamera.TweenActionKind = ETweenActionKind.DOEmpty;
    scenarioCamera.TweenActionCustomKind = ETweenActionCustomKind.None;
    scenarioCamera.AddKind = ETweenAddKind.Append;
    Singleton<TSM_EventManager>.Inst.AddSequence(ref scenarioCamera);
  }

  /// <summary>
  /// 效果501-發送戰鬥訊息
  /// </summary>
  void ResultEffect_501(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果501");

    // In auto dungeon the dialog is skipped quietly. Outside battle it is an error.
    if (MonoSingleton<AutoDungeonSys>.Inst.AutoSwitch) return;

    if (MonoSingleton<BattleSys>.Inst.IsInBattle == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // Slot 23 equal to 1 forces the dialog. Otherwise, a team member in training who is not the
    // leader skips it.
    bool forceStart = (ValueAy[23] != NULL_EFFECT_VALUE && ValueAy[23] == 1) ? true : false;
    if (forceStart == false && Singleton<TeamMemberSys>.Inst.isBeTrain == true && Singleton<TeamMemberSys>.Inst.isLeader == false) return;

    sTweenedItem dialog = new sTweenedItem(false);
    dialog.TweenActionCustomKind = ETweenActionCustomKind.Bat_Dialog;
    // The dialog goes to BattleEventManager as a SpecialTweenItem that carries the UI id and the
    // whole slot array. A 500 ms empty step follows it.
    SpecialTweenItem dia = new SpecialTweenItem(dialog, (int)eMDParam.UI_46, ValueAy);
    Singleton<BattleEventManager>.Inst.Add(dia);

    dialog.RoleKind = ETweenTargetKind.SelfPlayer;
    dialog.duration = 500;
    dialog.TweenActionKind = ETweenActionKind.DOEmpty;
    dialog.TweenActionCustomKind = ETweenActionCustomKind.None;
    dialog.AddKind = ETweenAddKind.Append;
    Singleton<BattleEventManager>.Inst.Add(ref dialog);

    // SendServer is cleared only when the dialog was queued; the early returns above leave it
    // unchanged.
    context.SendServer = ESendServer.None;
  }

  /// <summary>
  /// 效果502-發送戰鬥訊息 播頭上泡泡音
  /// </summary>
  void ResultEffect_502(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果502");

    if (MonoSingleton<AutoDungeonSys>.Inst.AutoSwitch) return;

    if (MonoSingleton<BattleSys>.Inst.IsInBattle == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // Target 1 is the team, 2 the enemy and 3 the player's own battle unit. The text id must
    // resolve to text, and the time in slot 3 must be 1..30000.
    if (GFunction.CheckClamp(ValueAy[1], 1, 3) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (ValueAy[2] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    string str = GText.Get((uint)ValueAy[2]);
    if (str == string.Empty)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (GFunction.CheckClamp(ValueAy[3], 1, 30000) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    int time = ValueAy[3];
    sTweenedItem speak = new sTweenedItem(false);
    // For the own unit, GetPlayerManData must be non-null. Its bubble is followed by an empty step
    // of the same length.
    if (ValueAy[1] == 3)
    {
      if (MonoSingleton<BattleSys>.Inst.GetPlayerManData() == null)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }

      speak.RoleKind = ETweenTargetKind.BattleSelf;
      speak.duration = time;
      speak.TweenActionCustomKind = ETweenActionCustomKind.BubbleTalk;
      speak.AddKind = ETweenAddKind.Append;
      speak.param[0] = ValueAy[2];
      Singleton<BattleEventManager>.Inst.Add(ref speak);


      speak.RoleKind = ETweenTargetKind.SelfPlayer;
      speak.duration = time;
      speak.TweenActionKind = ETweenActionKind.DOEmpty;
      speak.TweenActionCustomKind = ETweenActionCustomKind.None;
      speak.AddKind = ETweenAddKind.Append;
      Singleton<BattleEventManager>.Inst.Add(ref speak);
    }
    else
    {
      // Slots 6..13 hold role ids. GetBattleManIndex maps each id to battle unit indices, and each
      // index gets a bubble. The closing empty step is added only if at least one bubble was
      // queued.
      byte type = 0;
      if (ValueAy[1] == 2)
      {
        type = 1;
      }

      List<int> indexList = null;
      bool isStart = false;
      for (int i = 6; i < 14; ++i)
      {
        if (ValueAy[i] == NULL_EFFECT_VALUE)
        {
          continue;
        }

        indexList = MonoSingleton<BattleSys>.Inst.GetBattleManIndex(type, ValueAy[i]);
        for (int j = 0; j < indexList.Count; ++j)
        {
          isStart = true;
          if (type == 0)
          {
            speak.RoleKind = ETweenTargetKind.BattleTeam;
          }
          else
          {
            speak.RoleKind = ETweenTargetKind.BattleEnemy;
          }

          speak.duration = time;
          speak.TweenActionCustomKind = ETweenActionCustomKind.BubbleTalk;
          speak.AddKind = ETweenAddKind.Append;
          speak.Sceneindex = (ushort)indexList[j];
          speak.param[0] = ValueAy[2];
          Singleton<BattleEventManager>.Inst.Add(ref speak);
        }
      }

      if (isStart)
      {
        speak.RoleKind = ETweenTargetKind.SelfPlayer;
        speak.duration = time;
        speak.TweenActionKind = ETweenActionKind.DOEmpty;
        speak.TweenActionCustomKind = ETweenActionCustomKind.None;
        speak.AddKind = ETweenAddKind.Append;
        Singleton<BattleEventManager>.Inst.Add(ref speak);
      }
    }
  }

  /// <summary>
  /// Waits the given number of seconds through WaitForSeconds, then calls EndCall if one was
  /// passed. It does nothing unless a MonoBehaviour runs it as a coroutine.
  /// </summary>
  IEnumerator EventDelay(EventContext contex, float seconds, Action EndCall = null)
  {
    yield return new WaitForSeconds(seconds);

    if (EndCall != null) EndCall();
  }

  /// <summary>
  /// 效果510-戰鬥中-劇情們前到畫面中間動畫
  /// </summary>
  void ResultEffect_510(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果510");

    if (MonoSingleton<BattleSys>.Inst.IsInBattle == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }
  }

  /// <summary>
  /// 效果511-Anim播放
  /// </summary>
  void ResultEffect_511(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果511");

    if (MonoSingleton<BattleSys>.Inst.IsInBattle == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // The target in slot 1 is 1 for the team, 2 for the enemy and 3 for the own unit. Slot 2 picks
    // the action: 3 stops an effect, while 1 and 2 play one. The effect id in slot 3 is required.
    if (GFunction.CheckClamp(ValueAy[1], 1, 3) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (GFunction.CheckClamp(ValueAy[2], 1, 3) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (ValueAy[3] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // The step time comes from slot 4 and the closing wait from slot 15, each 100 by default.
    int time = 100;//最低等待時間
    if (ValueAy[4] != NULL_EFFECT_VALUE)
    {
      time = ValueAy[4];
    }

    bool switchAction = (ValueAy[2] == 3);
    bool switchEffect = (ValueAy[2] == 2);
    // Slot 5 may set the effect type to 2, which also sets param[2] to 1. For the own unit the
    // type goes to param[0], while team and enemy steps always get 1 there.
    byte effectType = 1;//需複製
    if (GFunction.CheckClamp(ValueAy[5], 1, 2))
    {
      effectType = (byte)ValueAy[5];
    }

    int delay = 100;//最低等待時間
    if (ValueAy[15] != NULL_EFFECT_VALUE)
    {
      delay = ValueAy[15];
    }

    sTweenedItem act = new sTweenedItem(false);
    if (effectType == 2)
    {
      act.param[2] = 1;
    }

    if (ValueAy[1] == 3)
    {
      if (MonoSingleton<BattleSys>.Inst.GetPlayerManData() == null)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }

      if (switchAction)
      {
        act.RoleKind = ETweenTargetKind.BattleSelf;
        act.duration = time;
        act.TweenActionCustomKind = ETweenActionCustomKind.StopEffect;
        act.AddKind = ETweenAddKind.Append;
        act.param[0] = effectType;
        act.targetindex = (ushort)ValueAy[3];
        if (switchEffect)
        {
          act.param[1] = 1;//需複製
        }
        Singleton<BattleEventManager>.Inst.Add(ref act);
      }
      else
      {
        act.RoleKind = ETweenTargetKind.BattleSelf;
        act.duration = time;
        act.TweenActionCustomKind = ETweenActionCustomKind.Effect;
        act.AddKind = ETweenAddKind.Append;
        act.param[0] = effectType;
        act.targetindex = (ushort)ValueAy[3];
        if (switchEffect)
        {
          act.param[1] = 1;//需複製
        }
        Singleton<BattleEventManager>.Inst.Add(ref act);
      }

      act.RoleKind = ETweenTargetKind.SelfPlayer;
      act.duration = delay;
      act.TweenActionKind = ETweenActionKind.DOEmpty;
      act.TweenActionCustomKind = ETweenActionCustomKind.None;
      act.AddKind = ETweenAddKind.Append;
      Singleton<BattleEventManager>.Inst.Add(ref act);
    }
    else
    {
      byte type = 0;
      if (ValueAy[1] == 2)
      {
        type = 1;
      }

      List<int> indexList = null;
      bool isStart = false;
      // Role ids are read from slots 6..13 and expanded to unit indices, and empty slots are
      // skipped. The closing wait is queued only if at least one step was queued.
      for (int j = 6; j < 14; ++j)
      {
        if (ValueAy[j] == NULL_EFFECT_VALUE)
        {
          continue;
        }

        indexList = MonoSingleton<BattleSys>.Inst.GetBattleManIndex(type, ValueAy[j]);
        for (int i = 0; i < indexList.Count; ++i)
        {
          if (switchAction)
          {
            isStart = true;
            if (type == 0)
            {
              act.RoleKind = ETweenTargetKind.BattleTeam;
            }
            else
            {
              act.RoleKind = ETweenTargetKind.BattleEnemy;
            }

            act.duration = time;
            act.TweenActionCustomKind = ETweenActionCustomKind.StopEffect;
            act.AddKind = ETweenAddKind.Append;
            act.Sceneindex = (ushort)indexList[i];
            act.param[0] = 1;//需複製
            act.targetindex = (ushort)ValueAy[3];
            if (switchEffect)
            {
              act.param[1] = 1;//需複製
            }
            Singleton<BattleEventManager>.Inst.Add(ref act);
          }
          else
          {
            isStart = true;
            if (type == 0)
            {
              act.RoleKind = ETweenTargetKind.BattleTeam;
            }
            else
            {
              act.RoleKind = ETweenTargetKind.BattleEnemy;
            }

            act.duration = time;
            act.TweenActionCustomKind = ETweenActionCustomKind.Effect;
            act.AddKind = ETweenAddKind.Append;
            act.Sceneindex = (ushort)indexList[i];
            act.param[0] = 1;//需複製
            act.targetindex = (ushort)ValueAy[3];
            if (switchEffect)
            {
              act.param[1] = 1;//需複製
            }
            Singleton<BattleEventManager>.Inst.Add(ref act);
          }
        }
      }

      if (isStart)
      {
        act.RoleKind = ETweenTargetKind.SelfPlayer;
        act.duration = delay;
        act.TweenActionKind = ETweenActionKind.DOEmpty;
        act.TweenActionCustomKind = ETweenActionCustomKind.None;
        act.AddKind = ETweenAddKind.Append;
        Singleton<BattleEventManager>.Inst.Add(ref act);
      }
    }
  }

  /// <summary>
  /// 效果512-設定戰鬥角色序號
  /// </summary>
  void ResultEffect_512(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果512");

    if (MonoSingleton<BattleSys>.Inst.IsInBattle == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // The target is 1 for the team, 2 for the enemy and 3 for the own unit. Slot 4 sets both the
    // animator step time and the closing wait, 100 by default.
    if (GFunction.CheckClamp(ValueAy[1], 1, 3) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    int time = 100;//最低等待時間
    if (ValueAy[4] != NULL_EFFECT_VALUE)
    {
      time = ValueAy[4];
    }

    sTweenedItem act = new sTweenedItem(false);

    if (ValueAy[1] == 3)
    {
      // The own unit plays the animation from slot 21, which must be 0..15.
      if (GFunction.CheckClamp(ValueAy[21], 0, 15) == false)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }

      if (MonoSingleton<BattleSys>.Inst.GetPlayerManData() == null)
      {
        context.State = eEventContextState.Ctxt_Error;
        return;
      }

      act.RoleKind = ETweenTargetKind.BattleSelf;
      act.duration = time;
      act.TweenActionCustomKind = ETweenActionCustomKind.Animator;
      act.AddKind = ETweenAddKind.Append;
      act.targetindex = (ushort)ValueAy[21];
      Singleton<BattleEventManager>.Inst.Add(ref act);

      act.RoleKind = ETweenTargetKind.SelfPlayer;
      act.duration = time;
      act.TweenActionKind = ETweenActionKind.DOEmpty;
      act.TweenActionCustomKind = ETweenActionCustomKind.None;
      act.AddKind = ETweenAddKind.Append;
      Singleton<BattleEventManager>.Inst.Add(ref act);
    }
    else
    {
      byte type = 0;
      if (ValueAy[1] == 2)
      {
        type = 1;
      }

      List<int> indexList = null;
      bool isStart = false;
      // Team and enemy entries pair a role id in slot j (11..18) with an animation in slot j+10
      // (21..28). A pair with an empty id or an animation outside 0..15 is skipped.
      for (int j = 11; j < 19; ++j)
      {
        if (ValueAy[j] == NULL_EFFECT_VALUE || GFunction.CheckClamp(ValueAy[j + 10], 0, 15) == false)
        {
          continue;
        }

        indexList = MonoSingleton<BattleSys>.Inst.GetBattleManIndex(type, ValueAy[j]);
        for (int i = 0; i < indexList.Count; ++i)
        {
          isStart = true;
          if (type == 0)
          {
            act.RoleKind = ETweenTargetKind.BattleTeam;
          }
          else
          {
            act.RoleKind = ETweenTargetKind.BattleEnemy;
          }

          act.duration = time;
          act.TweenActionCustomKind = ETweenActionCustomKind.Animator;
          act.AddKind = ETweenAddKind.Append;
          act.Sceneindex = (ushort)indexList[i];
          act.targetindex = (ushort)ValueAy[j + 10];
          Singleton<BattleEventManager>.Inst.Add(ref act);
        }
      }


      if (isStart)
      {
        act.RoleKind = ETweenTargetKind.SelfPlayer;
        act.duration = time;
        act.TweenActionKind = ETweenActionKind.DOEmpty;
        act.TweenActionCustomKind = ETweenActionCustomKind.None;
        act.AddKind = ETweenAddKind.Append;
        Singleton<BattleEventManager>.Inst.Add(ref act);
      }
    }
  }

  /// <summary>
  /// 效果513-設定出現援軍
  /// </summary>
  void ResultEffect_513(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果513");

    if (MonoSingleton<BattleSys>.Inst.IsInBattle == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // The camp must be between Mine and Enemy, and the first key (slot 11) and first position
    // (slot 16) must be present.
    if (GFunction.CheckClamp(ValueAy[1], (int)EBattleCamp.Mine, (int)EBattleCamp.Enemy) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (ValueAy[11] == NULL_EFFECT_VALUE || ValueAy[16] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    int time = 100;//最低等待時間
    if (ValueAy[4] != NULL_EFFECT_VALUE)
    {
      time = ValueAy[4];
    }

    byte type = 0;
    if (ValueAy[1] == 2)
    {
      type = 1;
    }

    bool isStart = false;
    // Handles up to five reinforcements: key in slot i (0..65535), position in i+5 (0..255),
    // direction in i+10 (0..255, else 0) and group in i+15 (else 0). An entry whose key or
    // position fails its check is skipped.
    for (int i = 11; i <= 15; ++i)
    {
      if (GFunction.CheckClamp(ValueAy[i], 0, ushort.MaxValue) == false)
      {
        continue;
      }

      if (GFunction.CheckClamp(ValueAy[i + 5], 0, byte.MaxValue) == false)
      {
        continue;
      }

      byte dir = 0;
      if (GFunction.CheckClamp(ValueAy[i + 10], 0, byte.MaxValue))
      {
        dir = (byte)ValueAy[i + 10];
      }
      ushort key = (ushort)ValueAy[i];
      byte position = (byte)ValueAy[i + 5];
      int groupIndexValue = 0;
      if (CheckValueIsLegal(ValueAy[i + 15]))
      {
        groupIndexValue = ValueAy[i + 15];
      }

      isStart = true;
      MonoSingleton<BattleSys>.Inst.SetReinforceAppear(type, key, position, dir, groupIndexValue);
    }

    // Once any reinforcement has been set, a Bat_CallReinforce step and a wait of the slot 4 time
    // are queued.
    if (isStart)
    {
      sTweenedItem act = new sTweenedItem(false);
      act.RoleKind = ETweenTargetKind.SelfPlayer;
      act.TweenActionCustomKind = ETweenActionCustomKind.Bat_CallReinforce;
      Singleton<BattleEventManager>.Inst.Add(ref act);

      act.RoleKind = ETweenTargetKind.SelfPlayer;
      act.duration = time;
      act.TweenActionKind = ETweenActionKind.DOEmpty;
      act.TweenActionCustomKind = ETweenActionCustomKind.None;
      act.AddKind = ETweenAddKind.Append;
      Singleton<BattleEventManager>.Inst.Add(ref act);
    }
  }

  /// <summary>
  /// 效果514-設定援軍出現特效
  /// </summary>
  void ResultEffect_514(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果514");

    if (MonoSingleton<BattleSys>.Inst.IsInBattle == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // Handles ten pairs, slot i and slot i+10 for i from 1 to 10, each within 0..65535.
    // LoadReinforceRole receives slot i+10 first, then slot i. A pair with either value out of
    // range is skipped.
    for (int i = 1; i <= 10; ++i)
    {
      if (GFunction.CheckClamp(ValueAy[i], 0, ushort.MaxValue) == false)
      {
        continue;
      }

      if (GFunction.CheckClamp(ValueAy[i + 10], 0, ushort.MaxValue) == false)
      {
        continue;
      }

      MonoSingleton<BattleSys>.Inst.LoadReinforceRole((ushort)ValueAy[i + 10], (ushort)ValueAy[i]);
    }
  }

  /// <summary>
  /// 效果515-設定援軍消失
  /// </summary>
  void ResultEffect_515(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果515");

    if (MonoSingleton<BattleSys>.Inst.IsInBattle == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (GFunction.CheckClamp(ValueAy[1], (int)EBattleCamp.Mine, (int)EBattleCamp.Enemy) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (ValueAy[6] == NULL_EFFECT_VALUE || ValueAy[11] == NULL_EFFECT_VALUE)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    int time = 100;//最低等待時間
    if (ValueAy[4] != NULL_EFFECT_VALUE)
    {
      time = ValueAy[4];
    }

    bool isStart = false;
    byte type = 0;
    if (ValueAy[1] == 2)
    {
      type = 1;
    }

    // Keys in slots 6..10 pair with byte values in slots 11..15. The clear step and the wait from
    // slot 4 are queued only if SetReinforceDisappear returned true for at least one pair.
    for (int i = 6; i <= 10; ++i)
    {
      if (GFunction.CheckClamp(ValueAy[i], 0, ushort.MaxValue) == false)
      {
        continue;
      }

      if (GFunction.CheckClamp(ValueAy[i + 5], 0, byte.MaxValue) == false)
      {
        continue;
      }

      ushort key = (ushort)ValueAy[i];
      if (MonoSingleton<BattleSys>.Inst.SetReinforceDisappear(type, key, (byte)ValueAy[i + 5]))
      {
        isStart = true;
      }
    }

    if (isStart)
    {
      sTweenedItem act = new sTweenedItem(false);
      act.TweenActionCustomKind = ETweenActionCustomKind.Bat_ClearReinforce;
      Singleton<BattleEventManager>.Inst.Add(ref act);

      act.RoleKind = ETweenTargetKind.SelfPlayer;
      act.duration = time;
      act.TweenActionKind = ETweenActionKind.DOEmpty;
      act.TweenActionCustomKind = ETweenActionCustomKind.None;
      act.AddKind = ETweenAddKind.Append;
      Singleton<BattleEventManager>.Inst.Add(ref act);
    }
  }

  /// <summary>
  /// 效果516-戰鬥結果
  /// </summary>
  void ResultEffect_516(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果516");

    if (MonoSingleton<BattleSys>.Inst.IsInBattle == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // Slot 1 maps 1 to Win, 2 to Lose and 3 to FadeOut. Any other value sets no result and raises
    // no error.
    if (GFunction.CheckClamp(ValueAy[1], 1, 3))
    {
      if (ValueAy[1] == 1)
      {
        MonoSingleton<BattleSys>.Inst.SetBattleResult(EBattleResult.Win);
      }
      else if (ValueAy[1] == 2)
      {
        MonoSingleton<BattleSys>.Inst.SetBattleResult(EBattleResult.Lose);
      }
      else
      {
        MonoSingleton<BattleSys>.Inst.SetBattleResult(EBattleResult.FadeOut);
      }
    }
  }

  /// <summary>
  /// 效果517-換技能
  /// </summary>
  void ResultEffect_517(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果517");

    if (MonoSingleton<BattleSys>.Inst.IsInBattle == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // Slot 1 equal to 2 selects the enemy side; any other value selects side 0. Slot 2 equal to 0
    // looks up units with GetBattleManIndex, and any other value uses WarriorGetBattleManIndex,
    // both with the id in slot 3.
    byte type = 0;
    if (ValueAy[1] == 2)
    {
      type = 1;
    }

    if (CheckValueIsLegal(ValueAy[3]) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (CheckValueIsLegal(ValueAy[6]) == false || CheckValueIsLegal(ValueAy[11]) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    List<int> indexList = null;
    if (ValueAy[2] == 0)
    {
      indexList = MonoSingleton<BattleSys>.Inst.GetBattleManIndex(type, ValueAy[3]);
    }
    else
    {
      indexList = MonoSingleton<BattleSys>.Inst.WarriorGetBattleManIndex(type, ValueAy[3]);
    }

    // A null list ends the effect without an error.
    if (indexList == null)
    {
      return;
    }

    // Each skill group index i reads a skill id from slot i+6 and a byte value from slot i+11,
    // from Group1ID through Group4ID. The first incomplete group stops the loop, and each complete
    // group is applied to every matched unit.
    for (int i = (byte)EChangeSkillParamIndex.Group1ID; i <= (byte)EChangeSkillParamIndex.Group4ID; ++i)
    {
      if (CheckValueIsLegal(ValueAy[i + 6]) == false || CheckValueIsLegal(ValueAy[i + 11]) == false)
      {
        break;
      }

      for (int j = 0; j < indexList.Count; ++j)
      {
        MonoSingleton<BattleSys>.Inst.ChangeManSkill(type, (byte)indexList[j], (byte)i, (ushort)ValueAy[i + 6], (byte)ValueAy[i + 11]);
      }
    }
  }

  /// <summary>
  /// 效果518-戰鬥中鏡頭顏色
  /// </summary>
  void ResultEffect_518(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果518");

    if (MonoSingleton<BattleSys>.Inst.IsInBattle == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // Uses the same slot layout as effect 317, but only in battle and queued on
    // BattleEventManager. Here slot 1 sets both the fade duration and the closing wait.
    int delay = 100;//最低等待時間
    if (CheckValueIsLegal(ValueAy[1]))
    {
      delay = ValueAy[1];
    }

    if (CheckValueIsLegal(ValueAy[6]) == false ||
        CheckValueIsLegal(ValueAy[7]) == false ||
        CheckValueIsLegal(ValueAy[8]) == false ||
        CheckValueIsLegal(ValueAy[9]) == false ||
        CheckValueIsLegal(ValueAy[11]) == false ||
        CheckValueIsLegal(ValueAy[12]) == false ||
        CheckValueIsLegal(ValueAy[13]) == false ||
        CheckValueIsLegal(ValueAy[14]) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    sTweenedItem act = new sTweenedItem(false);
    act.RoleKind = ETweenTargetKind.None;
    act.TweenActionCustomKind = ETweenActionCustomKind.DOFade;
    act.TweenActionKind = ETweenActionKind.None;
    act.x1 = ValueAy[6];
    act.y1 = ValueAy[7];
    act.z1 = ValueAy[8];
    act.param[FadeTweenItem.EParamIndex.Start] = ValueAy[9];
    act.x2 = ValueAy[11];
    act.y2 = ValueAy[12];
    act.z2 = ValueAy[13];
    act.param[FadeTweenItem.EParamIndex.End] = ValueAy[14];
    act.duration = delay;
    act.param[0] = (int)FadeTweenItem.EFadeType.UI;
    if (GFunction.CheckClamp(ValueAy[2], (byte)(FadeTweenItem.EFadeType.Scene) + 1, (byte)(FadeTweenItem.EFadeType.Max)))
    {
      act.param[0] = ValueAy[2] - 1;
    }
    Singleton<BattleEventManager>.Inst.Add(ref act);

    act.RoleKind = ETweenTargetKind.SelfPlayer;
    act.duration = delay;
    act.TweenActionKind = ETweenActionKind.DOEmpty;
    act.TweenActionCustomKind = ETweenActionCustomKind.None;
    act.AddKind = ETweenAddKind.Append;
    Singleton<BattleEventManager>.Inst.Add(ref act);
  }

  /// <summary>
  /// 效果519-變身
  /// </summary>
  void ResultEffect_519(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果519");

    if (MonoSingleton<BattleSys>.Inst.IsInBattle == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // The delay from slot 6 defaults to 1000 and is used for both the change step and the closing
    // wait. Slots 3, 4 and 5 are required.
    int delay = 1000;//最低等待時間
    if (CheckValueIsLegal(ValueAy[6]))
    {
      delay = ValueAy[6];
    }

    byte type = 0;
    if (ValueAy[1] == 2)
    {
      type = 1;
    }

    if (CheckValueIsLegal(ValueAy[3]) == false
      || CheckValueIsLegal(ValueAy[4]) == false
      || CheckValueIsLegal(ValueAy[5]) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    List<int> indexList = null;
    if (ValueAy[2] == 0)
    {
      indexList = MonoSingleton<BattleSys>.Inst.GetBattleManIndex(type, ValueAy[3]);
    }
    else
    {
      indexList = MonoSingleton<BattleSys>.Inst.WarriorGetBattleManIndex(type, ValueAy[3]);
    }

    // Only the first matched unit is changed. An empty or null list queues nothing and raises no
    // error.
    if (indexList != null && indexList.Count > 0)
    {
      sTweenedItem act = new sTweenedItem(false);
      act.RoleKind = ETweenTargetKind.None;
      act.TweenActionCustomKind = ETweenActionCustomKind.Bat_ChangeModel;
      act.TweenActionKind = ETweenActionKind.None;
      act.param[0] = type;
      act.param[1] = indexList[0];
      act.param[2] = ValueAy[4];
      act.param[3] = ValueAy[5];
      act.duration = delay;
      Singleton<BattleEventManager>.Inst.Add(ref act);

      act.RoleKind = ETweenTargetKind.SelfPlayer;
      act.duration = delay;
      act.TweenActionKind = ETweenActionKind.DOEmpty;
      act.TweenActionCustomKind = ETweenActionCustomKind.None;
      act.AddKind = ETweenAddKind.Append;
      Singleton<BattleEventManager>.Inst.Add(ref act);
    }
  }

  /// <summary>
  /// 效果520-新手戰鬥教學
  /// </summary>
  void ResultEffect_520(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果520");

    if (MonoSingleton<BattleSys>.Inst.IsInBattle == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // BattleSys receives a command that wraps ETeachKind.NewHand. When the command runs, the
    // lambda forwards the kind and the callback to TeachSys.RunTeach, with 0 as the middle
    // argument.
    MonoSingleton<BattleSys>.Inst.SetNewHandTeachCommand(new GenericCommand<ETeachKind>((kind, callback) =>
    {
      Singleton<TeachSys>.Inst.RunTeach(kind, 0, callback);
    }, ETeachKind.NewHand));
  }

  /// <summary>
  /// 效果521-晃動鏡頭
  /// </summary>
  void ResultEffect_521(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果521");

    // The level in slot 1 (1..3) goes to param[0]. The shake time from slot 2 defaults to 1000,
    // and the closing wait is a fixed 100. No battle check is made here.
    if (GFunction.CheckClamp(ValueAy[1], 1, 3) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    int shakeTime = 1000;
    if (CheckValueIsLegal(ValueAy[2]))
    {
      shakeTime = ValueAy[2];
    }

    int delay = 100;

    sTweenedItem act = new sTweenedItem(false);
    act.RoleKind = ETweenTargetKind.None;
    act.TweenActionCustomKind = ETweenActionCustomKind.Bat_CameraShake;
    act.TweenActionKind = ETweenActionKind.None;
    act.param[0] = ValueAy[1];
    act.duration = shakeTime;
    Singleton<BattleEventManager>.Inst.Add(ref act);

    act.RoleKind = ETweenTargetKind.SelfPlayer;
    act.duration = delay;
    act.TweenActionKind = ETweenActionKind.DOEmpty;
    act.TweenActionCustomKind = ETweenActionCustomKind.None;
    act.AddKind = ETweenAddKind.Append;
    Singleton<BattleEventManager>.Inst.Add(ref act);
  }

  /// <summary>
  /// 效果522-戰鬥中出現效果
  /// </summary>
  void ResultEffect_522(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果522");

    // Slot 1 (1..2) and slot 2 (1..9) are stored reduced by one, so 2 and 9 become 1 and 8. Slot 3
    // (0..2) and the required slot 4 are stored as given.
    if (GFunction.CheckClamp(ValueAy[1], 1, 2) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (GFunction.CheckClamp(ValueAy[2], 1, 9) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (GFunction.CheckClamp(ValueAy[3], 0, 2) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (CheckValueIsLegal(ValueAy[4]) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // The step time comes from slot 5, 1000 by default, and the closing wait from slot 6, 100 by
    // default.
    int time = 1000;
    if (CheckValueIsLegal(ValueAy[5]))
    {
      time = ValueAy[5];
    }

    int delay = 100;
    if (CheckValueIsLegal(ValueAy[6]))
    {
      delay = ValueAy[6];
    }

    sTweenedItem act = new sTweenedItem(false);
    act.RoleKind = ETweenTargetKind.None;
    act.TweenActionCustomKind = ETweenActionCustomKind.Bat_PosEffect;
    act.TweenActionKind = ETweenActionKind.None;
    act.AddKind = ETweenAddKind.Append;
    act.param[0] = ValueAy[1] - 1;
    act.param[1] = ValueAy[2] - 1;
    act.param[2] = ValueAy[3];
    act.param[3] = ValueAy[4];
    act.duration = time;
    Singleton<BattleEventManager>.Inst.Add(ref act);

    act.RoleKind = ETweenTargetKind.SelfPlayer;
    act.duration = delay;
    act.TweenActionKind = ETweenActionKind.DOEmpty;
    act.TweenActionCustomKind = ETweenActionCustomKind.None;
    act.AddKind = ETweenAddKind.Append;
    Singleton<BattleEventManager>.Inst.Add(ref act);
  }

  /// <summary>
  /// 效果523-戰鬥中角色位移
  /// </summary>
  void ResultEffect_523(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果523");

    if (MonoSingleton<BattleSys>.Inst.IsInBattle == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    // The role id in slot 5 and the side in slot 4 (1 for team, 2 for enemy) are required. The
    // move duration from slot 1 and the closing wait from slot 2 default to 100. The offsets in
    // slots 6..8 are optional and stay as constructed when empty.
    if (CheckValueIsLegal(ValueAy[5]) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    if (GFunction.CheckClamp(ValueAy[4], 1, 2) == false)
    {
      context.State = eEventContextState.Ctxt_Error;
      return;
    }

    int duration = 100;//最低等待時間
    if (CheckValueIsLegal(ValueAy[1]))
    {
      duration = ValueAy[1];
    }

    int delay = 100;//最低等待時間
    if (CheckValueIsLegal(ValueAy[2]))
    {
      delay = ValueAy[2];
    }

    sTweenedItem act = new sTweenedItem(false);

    byte type = 0;
    if (ValueAy[4] == 2)
    {
      type = 1;
    }

    List<int> indexList = null;

    indexList = MonoSingleton<BattleSys>.Inst.GetBattleManIndex(type, ValueAy[5]);

    if (indexList != null)
    {
      if (type == 0)
      {
        act.RoleKind = ETweenTargetKind.BattleTeam;
      }
      else
      {
        act.RoleKind = ETweenTargetKind.BattleEnemy;
      }

      act.duration = duration;
      act.TweenActionKind = ETweenActionKind.DOMove;
      act.AddKind = ETweenAddKind.Append;

      if (CheckValueIsLegal(ValueAy[6]))
      {
        act.x1 = ValueAy[6];
      }
      if (CheckValueIsLegal(ValueAy[7]))
      {
        act.y1 = ValueAy[7];
      }
      if (CheckValueIsLegal(ValueAy[8]))
      {
        act.z1 = ValueAy[8];
      }

      bool isActOn = false;
      // Every matched unit gets the same move. The closing wait follows only if the list had
      // entries.
      for (int i = 0; i < indexList.Count; ++i)
      {
        isActOn = true;
        act.Sceneindex = (ushort)indexList[i];
        Singleton<BattleEventManager>.Inst.Add(ref act);
      }

      if (isActOn)
      {
        act.RoleKind = ETweenTargetKind.SelfPlayer;
        act.duration = delay;
        act.TweenActionKind = ETweenActionKind.DOEmpty;
        act.TweenActionCustomKind = ETweenActionCustomKind.None;
        act.AddKind = ETweenAddKind.Append;
        Singleton<BattleEventManager>.Inst.Add(ref act);
      }
    }
  }

  /// <summary>
  /// 效果524-戰鬥中鏡頭轉角度
  /// </summary>
  void ResultEffect_524(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果524");

    // Queues the same steps as effect 319, with the same slot meanings, but on BattleEventManager.
    int delay = 100;//最低等待時間
    if (CheckValueIsLegal(ValueAy[1]))
    {
      delay = ValueAy[1];
    }

    int delayValuea = 100;
    if (CheckValueIsLegal(ValueAy[2]))
    {
      delayValuea = ValueAy[2];
    }

    //move
    sTweenedItem battleCamera = new sTweenedItem(false);

    battleCamera.AddKind = ETweenAddKind.Append;

    //Camera
    battleCamera.RoleKind = ETweenTargetKind.Camera;
    battleCamera.TweenActionCustomKind = ETweenActionCustomKind.CameraUnLock;
    Singleton<BattleEventManager>.Inst.Add(ref battleCamera);

    battleCamera.TweenActionKind = ETweenActionKind.DORotate;
    battleCamera.TweenActionCustomKind = ETweenActionCustomKind.None;
    battleCamera.duration = 0;

    if (CheckValueIsLegal(ValueAy[6]))
    {
      battleCamera.x1 = ValueAy[6];
    }
    if (CheckValueIsLegal(ValueAy[7]))
    {
      battleCamera.y1 = ValueAy[7];
    }
    if (CheckValueIsLegal(ValueAy[8]))
    {
      battleCamera.z1 = ValueAy[8];
    }

    Singleton<BattleEventManager>.Inst.Add(ref battleCamera);

    battleCamera.TweenActionKind = ETweenActionKind.DORotate;
    battleCamera.TweenActionCustomKind = ETweenActionCustomKind.None;


    if (CheckValueIsLegal(ValueAy[11]))
    {
      battleCamera.x1 = ValueAy[11];
    }
    if (CheckValueIsLegal(ValueAy[12]))
    {
      battleCamera.y1 = ValueAy[12];
    }
    if (CheckValueIsLegal(ValueAy[13]))
    {
      battleCamera.z1 = ValueAy[13];
    }

    battleCamera.param[CameraTweenItem.EParamIndex.DashOffset] = ValueAy[3];
    battleCamera.param[CameraTweenItem.EParamIndex.IgnoreScenarioSpeedScale] = ValueAy[4];
    battleCamera.duration = delay;

    Singleton<BattleEventManager>.Inst.Add(ref battleCamera);


    battleCamera.RoleKind = ETweenTargetKind.SelfPlayer;
    battleCamera.duration = delayValuea;
    battleCamera.TweenActionKind = ETweenActionKind.DOEmpty;
    battleCamera.TweenActionCustomKind = ETweenActionCustomKind.None;
    battleCamera.AddKind = ETweenAddKind.Append;
    Singleton<BattleEventManager>.Inst.Add(ref battleCamera);
  }

  /// <summary>
  /// 效果525-戰鬥中改變鏡頭Layer
  /// </summary>
  void ResultEffect_525(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果525");

    // The layer type is copied from slot 5 without checks, and no closing wait is queued.
    sTweenedItem act = new sTweenedItem(false);

    act.AddKind = ETweenAddKind.Append;

    act.RoleKind = ETweenTargetKind.Camera;
    act.TweenActionCustomKind = ETweenActionCustomKind.CamearLayerMask;
    act.param[ChangeLayerTweenItem.EParamIndex.LayerType] = ValueAy[5];
    act.duration = 100;

    Singleton<BattleEventManager>.Inst.Add(ref act);
  }

  /// <summary>
  /// 效果526-戰鬥中改變角色Layer
  /// </summary>
  void ResultEffect_526(EventContext context, ref int[] ValueAy)
  {
    D.log("觸發效果526");

    // As in effect 525, the layer type comes unchecked from slot 5, here for an Npc-kind step,
    // with no closing wait.
    sTweenedItem act = new sTweenedItem(false);

    act.AddKind = ETweenAddKind.Append;

    act.RoleKind = ETweenTargetKind.Npc;
    act.TweenActionCustomKind = ETweenActionCustomKind.Bat_ChangeLayer;
    act.param[ChangeLayerTweenItem.EParamIndex.LayerType] = ValueAy[5];
    act.duration = 100;
    Singleton<BattleEventManager>.Inst.Add(ref act);
  }

  /// <summary>
  /// 執行效果
  /// </summary>
  public void OnEffect(EventContext context, byte EffectIndex)
  {
    // At depth 20 or more, the effect is dropped without touching SendServer or the context state.
    if (context.RecursionDepth >= MAX_RECURSION_DEPTH)
    {
      D.log("遞迴深度超過上限");
      return;
    }

    // Depth rises before the handler runs and falls after it, so nested calls made by the handler
    // see the raised value. EffectIndex is used directly as a byte index into MixProcessAy.
    context.RecursionDepth++;
    sEventValue effect = context.CurEvt.MixProcessAy[EffectIndex];

    // Slot 0 holds the effect number. The handler receives the whole array, so each effect's own
    // slots start at 1.
    int EffectNo = effect.ValueAy[0];
    if (EffectNo >= 0 && EffectNo < MAX_EFFECTAY_NUM && EffectAy[EffectNo] != null)
    {
      // The first effect other than 003 in an event enters it, once per context, and the scene is
      // told (EnterEvent). A pure step jump does not count as entering the event.
      if (context.isEnterEvent == false && CheckEnterEffect(EffectNo))
      {
        context.isEnterEvent = true;
        Singleton<NotifyManager>.Inst.Notify(ESceneStatus.EnterEvent);
      }

      EffectAy[EffectNo](context, ref effect.ValueAy);
    }
    else if (context.SendServer != ESendServer.ServerCall)
    {
      context.SendServer = ESendServer.ServerEffect;
    }

    // The guard keeps the counter from dropping below zero.
    if (context.RecursionDepth != 0) context.RecursionDepth--;
  }

  /// <summary>
  /// Only the step-jump effect 003 is excluded from entering the event.
  /// </summary>
  private bool CheckEnterEffect(int effectNo)
  {
    return effectNo != 3;
  }

  private bool CheckValueIsLegal(int value)
  {
    // Any value other than the marker counts as legal, including 0 and negative numbers. Range
    // checks are made separately by the callers.
    return value != NULL_EFFECT_VALUE;
  }
}
