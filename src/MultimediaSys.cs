/*
 * Plays background music and sound effects by numeric index. PlayAudio treats indexes up to 1000
 * as music and those above 1000 as sounds, checks the enable switches in SettingSys, and then
 * either plays a cached clip or loads one from Resources through LoadMobileAudio, which calls back
 * into playAudio. Music goes through the single MusicBox. Each sound gets its own SoundBox
 * GameObject, kept in AudioGoList; PlaySound uses the PlayMode to decide which older boxes to
 * destroy, and Update destroys boxes that have stopped. Volume changes reach listeners through two
 * Observable<float> values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using WelbeTec.DesignPattern;
using MyIails;


/// <summary>
/// Class that load Mobile Audio on object[AudioManager]
/// </summary>
public class MultimediaSys : MonoSingleton<MultimediaSys>
{
    #region Constant

    //Battle (BG)1-100
    public const int A0001 = 1;     //伊格尼斯城羅德森林_(森林、城市、寧靜 黎明)（營地、旅途）
    public const int A0002 = 2;     //伊格尼斯城羅德森林_(森林、城市、寧靜、準備決戰)
    public const int A0003 = 3;     //伊格尼斯城羅德森林_(森林、城市、寧靜、決戰)(一次性戰鬥)
    public const int A0004 = 4;     //伊格尼斯城羅德森林_(森林、城市、寧靜 黎明)
    public const int A0005 = 5;     //伊格尼斯城羅德森林_(森林、城市、寧靜 黎明)
    public const int A0006 = 6;     //伊格尼斯城羅德森林_(決戰)
    public const int A0007 = 7;     //遺跡迷宮_(平和，迷惘，享受冒險，基利安的真實世界)
    public const int A0008 = 8;     //遺跡迷宮_(遺跡迷宮，尋找龍脈，危險冒險)
    public const int A0009 = 9;     //遺跡迷宮_(遺跡BOSS)
    public const int A0010 = 10;    //遊戲主題曲_(便宜用) 
    public const int A0011 = 11;    //會客室(想念)
    public const int A0012 = 12;    //會客室(平常)

    public const int A0014 = 14;    //遺跡迷宮_(遺跡迷宮，尋找龍脈，危險冒險)

    public const int A1001 = 1001;  // 普通按鈕
    public const int A1002 = 1002;  // 開啟/關閉 視窗
    public const int A1003 = 1003;  // 返回上一層/最上層

    public const int A1004 = 1004;  //龍賜戰場_(軍團入侵戰、復蘇、聖女戰場)_戰鬥中
    public const int A1005 = 1005;  //龍賜戰場_(軍團入侵戰、復蘇、聖女戰場)_入侵中
    public const int A1006 = 1006;  //龍賜戰場_(軍團入侵戰、復蘇、聖女戰場)_入侵最後玩家主角色死亡 / 戰勝軍團後看到復蘇祭壇按鈕
    public const int A1007 = 1007;  //龍賜戰場_(軍團入侵戰、復蘇、聖女戰場)_遭擊敗後(一次性戰鬥)破關獎勵 / 入侵成功獎勵
    public const int A1008 = 1008;  //公會戰_(公會戰、王都防衛戰、公爵決戰)_戰鬥中
    public const int A1009 = 1009;  //公會戰_(公會戰、王都防衛戰、公爵決戰)_戰勝後 
    public const int A1010 = 1010;  //世界王_(勇者挑戰_)_戰鬥曲(一般)
    public const int A1011 = 1011;  //世界王_(一般)_戰勝後
    public const int A1012 = 1012;  //世界王_(一般)_戰鬥失敗
    public const int A1013 = 1013;  //世界王_(勇者挑戰_)_戰鬥曲(前半段)
    public const int A1014 = 1014;  //世界王_(勇者挑戰_)_戰鬥曲(後半段)
    public const int A1015 = 1015;  //世界王_(勇者挑戰_)_戰勝後
    public const int A1016 = 1016;  //異界_(加爾尼圖斯森林、圖赫恩王都)
    public const int A1017 = 1017;  //第5區域BOSS戰_(準備決戰_序曲)
    public const int A1018 = 1018;  //第5區域BOSS戰_(準備決戰_序曲)
    public const int A1019 = 1019;  //第5區域BOSS戰_(準備決戰_序曲)
    public const int A1020 = 1020;  //第5區域BOSS戰_(準備決戰)
    public const int A1021 = 1021;  //第5區域BOSS戰_(準備決戰)
    public const int A1022 = 1022;  //第5區域BOSS戰_(降魔決戰前序曲)
    public const int A1023 = 1023;  //第5區域BOSS戰_(降魔決戰主題曲)
    public const int A1024 = 1024;  //第15關_第5區域攻防結束男主角被轟飛
    public const int A1025 = 1025;  //第15關_第5區域攻防結束女主角被轟飛
    public const int A1026 = 1026;  //遊戲主題曲
    public const int A1027 = 1027;  //武鬥會
    public const int A1028 = 1028;  //公會創立(公會介面.再創立介面)
    public const int A1029 = 1029;  //龍眠之穴
    public const int A1030 = 1030;  //勇者挑戰(加爾尼圖斯森林)*(11)
    public const int A1031 = 1031;  //原MP Bar，現BUFF
    public const int A1032 = 1032;  //原SP Bar，現召喚
    public const int A1033 = 1033;  //原確認按鈕
    public const int A1034 = 1034;  //排行榜
    public const int A1035 = 1035;  //成就
    public const int A1036 = 1036;  //悠閒活動
    public const int A1037 = 1037;  //惡魔試煉
    public const int A1038 = 1038;  //宅配
    public const int A1039 = 1039;  //公會列表

    public const int A1042 = 1042; //角色升階點石成金(恭喜)音效
    public const int A1043 = 1043; //龍紋轉移點石成金(恭喜)音效
    public const int A1044 = 1044; //流星雨倒數結束
    public const int A1045 = 1045; //流星雨傷害
    public const int A1046 = 1046; //領地戰集結號
    public const int A1047 = 1047; //領地戰沖鋒號

    public const int A1051 = 1051; //角色開始頭像主關卡戰鬥音
    public const int A1052 = 1052; //角色開始頭像酒館稱號強化音
    public const int A1053 = 1053; //角色開始頭像抽卡結果音
    public const int A1054 = 1054; //角色開始頭像抽卡再抽一次音
    public const int A1055 = 1055; //主角對話音

    //SE
    public const int A9999 = 9999;  //NPC和武將說話聲(取英文>中文>日文>韓文優先順序)

    /// <summary>
    /// Builds resource names from indexes padded to four digits, so 12 becomes "A0012" and 1001
    /// becomes "A1001". LoadMobileAudio loads them from the Resources folder "Audio".
    /// </summary>
    public const string ADUIO_NAME_FORMAT = "A{0:0000}";
    public const string BEGINNING = "Beginer.mp4";
    #endregion

    #region Enum
    enum Kind
    {
        Music,
        Sound
    }
    public enum TalkingKind
    {
        None,
        NPC,
        Warrior
    }
    public enum PlayMode
    {
        PlayOneShot,
        PlayBoth,
        MuteOnPlaying,

    }
    #endregion

    #region Private field
    /// <summary>
    /// Index of the music last started through PlayAudio, where 0 means none. While it holds an
    /// index, a repeated request for that same music returns early.
    /// </summary>
    int playingAudio;

    /// <summary>
    /// Cache of loaded sound clips by index. Only sounds are added here, so every music index goes
    /// through LoadMobileAudio.
    /// </summary>
    Dictionary<int, TAudio> MediaAy = new Dictionary<int, TAudio>();


    /// <summary>
    /// Live SoundBox components in the order they were added. PlaySound, MuteSound and Update
    /// destroy entries together with their GameObjects.
    /// </summary>
    List<SoundBox> AudioGoList = new List<SoundBox>();

    /// <summary>
    /// Kind chosen by the latest PlayAudio call and passed on to loading and playing.
    /// </summary>
    Kind mAudioKind;


    string AudioMemory;
    string TextureMemory;
    string TotalMemory;

    //NPC talking

    bool WarriorIsTalking;

    #endregion

    #region Value
    /// <summary>
    /// Volume given to the MusicBox source when a music clip is loaded. MuteMusic sets it to 0 or
    /// 0.5.
    /// </summary>
    float mMusicVol = 1f;
    /// <summary>
    /// Volume given to each new SoundBox. PlaySound reassigns it on every call.
    /// </summary>
    float mSoundVol = 0.6f;

    //若有要恢復原先音量請改用 Observable 而非float
    Observable<float> mSound = new Observable<float>(); 
    Observable<float> BGObseverable = new Observable<float>();
    #endregion

    #region Override
    #endregion

    #region Public Method
    /// <summary>
    /// Return AudioGoList Count
    /// </summary>
    /// <returns></returns>
    public int GetAudioCount()
    {
        if (AudioGoList != null)
        {
            return AudioGoList.Count;
        }

        return 0;
    }

    #region PlayAudio: 播放Audio
    /// <summary>
    /// Play Audio
    /// </summary>
    /// <param name="index"> Audio index </param>
    public void PlayAudio(int index, PlayMode mode = PlayMode.PlayOneShot, float speed = 1f)
    {
        // Indexes of 0 and below are ignored. An index above 1000 is a sound and always proceeds;
        // 1000 and below is music, and a request for the music already playing returns without
        // restarting it.
        if (index < 1) return;
        if (index > 1000)
        {
            mAudioKind = Kind.Sound;
        }
        else
        {
            if (playingAudio == index)
                return;

            mAudioKind = Kind.Music;

            playingAudio = index;
        }
        //NPC & Warrior Talking
        if (index >= 2000 && index < 4000)
        {
            // Indexes 2000 to 3999 always play alongside existing sounds, overriding the mode the
            // caller passed.
            mode = PlayMode.PlayBoth;
        }

        //音效==> 4000
        //Battle skill
        if(index > 4000 && index < 5000 && MonoSingleton<SceneSys>.Inst.SceneKind == EScene.Battle)
        {
            // Indexes 4001 to 4999 also keep existing sounds, but only while the scene is a
            // battle. Index 4000 itself, and every other scene, keep the caller's mode.
            mode = PlayMode.PlayBoth;
        }

        switch (mAudioKind)
        {
            case Kind.Music:
                if (!Singleton<SettingSys>.Inst.musicEnable)
                {
                    // Clearing playingAudio when music is disabled means the same index starts
                    // normally once music is turned back on, instead of being skipped as already
                    // playing.
                    playingAudio = 0;
                    return;
                }
                break;
            case Kind.Sound:
                if (!Singleton<SettingSys>.Inst.soundEnable)
                {
                    return;
                }
                break;
        }


        // Cached sounds play at once. Anything else, including every music index, is loaded first
        // and then played by LoadMobileAudio.
        if (MediaAy.ContainsKey(index))
        {
            playAudio(index, mAudioKind, mode, speed);
        }
        else
        {
            LoadMobileAudio(index, mAudioKind, true, mode, speed);
        }
    }
    /// <summary>
    /// Stop Play Music
    /// </summary>
    public void StopMusic()
    {
        // Resetting playingAudio lets the next PlayAudio call restart the same music index.
        MonoSingleton<MusicBox>.Inst.Stop();
        playingAudio = 0;
    }

    public void PlayTalking(sSimpleAppearanceData data, byte voiceKind)
    {
        // Kind 1 plays the slay voice alongside other sounds. Kind 0 and any other value play the
        // normal voice as a one-shot.
        switch (voiceKind)
        {
            case (byte)0:
                PlayAudio(data.VoiceId, PlayMode.PlayOneShot, 1f);
                break;
            case (byte)1:
                PlayAudio(data.SlayVoiceId, PlayMode.PlayBoth, 1f);
                break;
            default:
                PlayAudio(data.VoiceId, PlayMode.PlayOneShot, 1f);
                break;
        }
    }

    public void PlayRandTalking(sSimpleAppearanceData data)
    {
        // A warrior voice started by PlayWarriorTalking suppresses exactly one following random
        // talk, and then the flag clears.
        if (WarriorIsTalking)
        {
            WarriorIsTalking = false;
            return;
        }

        // Range with int bounds yields 1 to 10. Values 1 to 5 therefore pick the slay voice half
        // the time when one exists; otherwise the normal voice plays.
        int rand = UnityEngine.Random.Range(1, 11);
        
        //音效優先級
        if (rand <= 5 && data.SlayVoiceId > 0)
        {
            PlayAudio(data.SlayVoiceId, PlayMode.PlayOneShot, 1f);
            
        }
        else
        {
            PlayAudio(data.VoiceId, PlayMode.PlayOneShot, 1f);
            
        }
    }

    public void PlayWarriorTalking(ushort ID, ushort lv = 0)
    {
        WarriorIsTalking = true;
        sWarriorType data = Singleton<GData>.Inst.GetWarriorData(ID);
        // lv selects the appearance from the warrior's EvoModule array, and the default of 0 uses
        // its first entry.
        sSimpleAppearanceData sdata = Singleton<GData>.Inst.GetSimpleAppearanceData(data.EvoModule[lv]);
        PlayAudio(sdata.VoiceId, PlayMode.PlayOneShot, 1f);
        D.log("武將外觀編號: " + sdata.ID);
    }

    #endregion

    /// <summary>
    /// Play Audio by Kind
    /// </summary>
    /// <param name="index"></param>
    /// <param name="audiokind"></param>
    /// <param name="mode"></param>
    /// <param name="speed"></param>
    void playAudio(int index, Kind audiokind, PlayMode mode = PlayMode.PlayOneShot, float speed = 1f)
    {

        // Both targets recheck the index range: PlayMusic returns above 1000, and PlaySound
        // returns below 1000.
        switch (audiokind)
        {
            case Kind.Music:
                PlayMusic(index);
                break;
            case Kind.Sound:
                PlaySound(index, speed: speed, mode: mode);
                break;
            default:
                D.log("No SoundKind");
                break;
        }

    }

    /// <summary>
    /// 隨機角色聲音
    /// </summary>
    /// <param name="isPlay"></param>
    public void PlayRandomRole(bool isPlay)
    {
        if (isPlay == false)
        {
            return;
        }
        System.Random ran = new System.Random();
        // Next(0, 5) yields 0 to 4. That value indexes BoySoundAy when showSex is 0 and
        // GirlSoundAy otherwise.
        int randomIndex = ran.Next(0, 5);
        if (MonoSingleton<CreateSceneSys>.Inst.showSex == 0)
        {
            MonoSingleton<MultimediaSys>.Inst.PlayAudio(MonoSingleton<CreateSceneSys>.Inst.BoySoundAy[randomIndex], PlayMode.PlayOneShot, 1.0f);
        }
        else
        {
            MonoSingleton<MultimediaSys>.Inst.PlayAudio(MonoSingleton<CreateSceneSys>.Inst.GirlSoundAy[randomIndex], PlayMode.PlayOneShot, 1.0f);

        }
    }

    #region PlayMusic : Play Music
    /// <summary>
    /// Play Music
    /// </summary>
    /// <param name="index"></param>
    void PlayMusic(int index, bool isLoop = true)
    {
        if (index > 1000)
        {
            return;
        }

        // Play uses whatever clip LoadMobileAudio last placed on the MusicBox source, and isLoop
        // defaults to true so the music repeats.
        MonoSingleton<MusicBox>.Inst.Stop();
        MonoSingleton<MusicBox>.Inst.Play(isLoop);
    }
    #endregion

    #region ClearAllButLastAdd : 清理暫存檔
    /// <summary>
    /// 移除掉全部暫存檔，留下最後一個創建出來用於撥放的檔案
    /// </summary>
    void ClearAllButLastAdd()
    {
        // Removes entries from the front until one is left, so the most recently added box
        // survives. Null entries are dropped without any destroy call.
        while (AudioGoList.Count > 1)
        {
            if (AudioGoList[0] != null)
            {
                AudioGoList[0].Clear();
                GameObject.DestroyObject(AudioGoList[0].gameObject);
                AudioGoList.RemoveAt(0);
            }
            else
            {
                AudioGoList.RemoveAt(0);
            }
        }
    }
    #endregion

    #region PlaySound: 播放分割播放音源

    /// <summary>
    /// 播放分割播放音源
    /// </summary>
    /// <param name="index"></param>
    /// <param name="isLoop"></param>
    /// <param name="speed"></param>
    /// <param name="mode"></param>
    void PlaySound(int index, bool isLoop = false, float speed = 1f, PlayMode mode = PlayMode.PlayOneShot)
    {
        if (index < 1000)
        {
            return;
        }

        //因應音量太小改變
        if (index >= 4000 && index <= 4200)
        {
            // Indexes 4000 to 4200 get 1.2. Every other sound resets to 0.6, so the volume depends
            // on the index rather than carrying over from the previous call.
            mSoundVol = 1.2f;
        }
        else
        {
            mSoundVol = 0.6f;
        }

        // Only cached clips can play here, and LoadMobileAudio adds the clip before it calls back.
        if (MediaAy.ContainsKey(index) == false)
        {
            return;
        }

        if (mode == PlayMode.PlayOneShot)
        {
            // A one-shot button sound (1001 to 1003) is dropped while any box exists. This stops a
            // click from clearing sounds that are already playing.
            if (AudioGoList.Count >= 1)
                if (CheckBtnSound(index))
                    return;
        }

        // Each sound gets its own GameObject and SoundBox, which carries its index, clip, volume
        // and loop flag.
        GameObject go = new GameObject();
        SoundBox box = go.AddComponent<SoundBox>();
        box.Index = index;
        box.Sound.clip = MediaAy[index].Clip;
        box.Sound.volume = mSoundVol;
        box.Loop(isLoop);

        switch (mode)
        {
            case PlayMode.PlayOneShot:
                // In one-shot mode the new box is added and every older box is destroyed, leaving
                // only the new one.
                AudioGoList.Add(box);
                ClearAllButLastAdd();
                break;
            case PlayMode.MuteOnPlaying:
                // Mute-on-playing keeps boxes at index 4000 and above. The new box is listed only
                // if its index is at least 4000; a new box below that still plays but stays out of
                // the list.
                if(box.Index >= 4000)
                {
                    AudioGoList.Add(box);
                }

                // Iterating backwards keeps the remaining indexes valid while entries are removed,
                // and every listed box below 4000 is destroyed.
                for (int i = AudioGoList.Count - 1; i >= 0; i--)
                {
                    if (AudioGoList[i].Index < 4000)
                    {
                        AudioGoList[i].Clear();
                        GameObject.DestroyObject(AudioGoList[i].gameObject);
                        AudioGoList.Remove(AudioGoList[i]);
                    }
                }
                break;
            default:
                // PlayBoth adds the new box and leaves all others playing.
                AudioGoList.Add(box);
                break;
        }

        box.Play(speed);
    }

    public void MuteSound(int index)
    {
        if (AudioGoList.Count > 0)
        {
            // Destroys every listed box with the given index, scanning backwards so that removals
            // don't shift entries not yet visited.
            for (int i = AudioGoList.Count - 1; i >= 0; i--)
            {
                if (AudioGoList[i].Index == index)
                {
                    AudioGoList[i].Clear();
                    GameObject.DestroyObject(AudioGoList[i].gameObject);
                    AudioGoList.Remove(AudioGoList[i]);
                }
            }
        }
    }

    /// <summary>
    /// Identifies the three button sounds that PlaySound drops in one-shot mode while another box
    /// exists.
    /// </summary>
    bool CheckBtnSound(int index)
    {
        return index == A1001 || index == A1002 || index == A1003;
    }
    #endregion

    #region LoadMobileAudio : 讀檔處理
    void LoadMobileAudio(int index, Kind audioKind, bool isPlay, PlayMode mode = PlayMode.PlayOneShot, float speed = 1f)
    {
        var obj = default(UnityEngine.Object);

        var resName = string.Format(ADUIO_NAME_FORMAT, index);
        // Returns without playing if the sound is already cached.
        if (MediaAy.ContainsKey(index))
        {
            return;
        }

        obj = Resources.Load(string.Format("{0}/{1}", "Audio", resName));

        // A missing resource only logs an error, and nothing is cached or played.
        if (obj)
        {
            AudioClip clip = obj as AudioClip;

            if (audioKind == Kind.Music)
            {
                // Music replaces the clip on the single MusicBox source and is never cached.
                if (MonoSingleton<MusicBox>.Inst.BGSong.clip != null)
                {
                    MonoSingleton<MusicBox>.Inst.BGSong.clip = null;
                }
                MonoSingleton<MusicBox>.Inst.BGSong.volume = mMusicVol;

                MonoSingleton<MusicBox>.Inst.BGSong.clip = clip;
            }
            else if (audioKind == Kind.Sound)
            {
                // Sounds are cached so that later requests skip loading.
                TAudio audio = new TAudio();
                audio.index = index;
                audio.Clip = clip;
                MediaAy.Add(index, audio);
            }

            // PlayAudio passes isPlay as true, so the clip is played immediately through
            // playAudio.
            if (isPlay)
            {
                playAudio(index, audioKind, mode, speed);
            }
        }
        else
        {
            D.error("Audio ID: " + resName + " Fail To Load");
        }
    }

    #endregion
    #endregion

    #region Property
    public Observable<float> SoundOB
    {
        get { return mSound; }
    }

    public Observable<float> BGMusicOB
    {
        get { return BGObseverable; }
    }
    #endregion

    /// <summary>
    /// 背景音樂開關
    /// </summary>
    /// <param name="isMute"></param>
    public void MuteMusic(bool isMute)
    {
        // Observers of BGMusicOB receive the new value, which is either 0 or 0.5.
        if (isMute)
            this.mMusicVol = 0;
        else
            this.mMusicVol = 0.5f;

        this.BGObseverable.Notify(mMusicVol);
    }

    /// <summary>
    /// 音效開關
    /// </summary>
    /// <param name="isMute"></param>
    public void MuteSound(bool isMute)
    {
        // Observers of SoundOB receive the new value, which is either 0 or 0.6.
        if (isMute)
            this.mSoundVol = 0;
        else
            this.mSoundVol = 0.6f;

        this.mSound.Notify(mSoundVol);
    }

    /// <summary>
    /// Change Volume
    /// </summary>
    /// <param name="observable"></param>
    /// <param name="Voice"></param>
    public void ChangeVoice(Observable<float> observable, float Voice)
    {
        // Negative values are ignored, while 0 and above are sent unchanged to the observable's
        // listeners.
        if (Voice >= 0)
        {
            observable.Notify(Voice);
        }
    }

    #region EVENT
    void Update()
    {
        // Each frame, boxes that have stopped playing are destroyed and removed from the list.
        if (AudioGoList.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < AudioGoList.Count; i++)
        {
            if (!AudioGoList[i].IsPlaying)
            {
                AudioGoList[i].Clear();
                GameObject.DestroyObject(AudioGoList[i].gameObject);
                AudioGoList.Remove(AudioGoList[i]);
            }
        }
    }
    #endregion

    #region Inheritant
    public override string ResName
    {
        get { return "MultimediaSys"; }
    }

    #endregion
}
