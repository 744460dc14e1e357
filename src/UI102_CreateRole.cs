/*
 * Drives a character-creation screen: toggles pick sex and weapon, buttons roll a random name or
 * play an attack animation, and OK sends the name, sex and weapon codes to LoginManager. Scene
 * work is delegated to the CreateSceneSys singleton, which this class shares state with through
 * showSex, isShowAni and LockTime. Showing the screen resets the inputs, loads the scene and
 * starts a 4.5-second animation lock. Update then keeps the animation button disabled until the
 * server time passes LockTime.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;


public class UI102_CreateRole : BaseUGUI
{
    /// <summary>
    /// Returned by GetArmsKind when no weapon toggle is on; OnClick_OK refuses to send in that
    /// case.
    /// </summary>
    const byte KIND_ERROR = 255;
    // 角色名
    public InputField PlayerName;
    // 性别0
    public Toggle MaleToggle;
    // 性别1
    public Toggle FemaleToggle;
    // 热兵器
    public Toggle Arms1Toggle;
    // 冷兵器
    public Toggle Arms2Toggle;
    // 法杖
    public Toggle Arms3Toggle;
    //动作按钮
    public Button BtnChangeAni;
    //武器文字
    public Text ArmsText;
    //账号密码
    public GameObject quickLoginInfoObj;
    public Text quickLoginInfoText;


    // 中央舞台顶点
    public UnityEngine.Vector3 TopPos = new UnityEngine.Vector3(-0.44f, 0, -0.25f);
    // 中央舞台低端
    public UnityEngine.Vector3 DownPos = new UnityEngine.Vector3(-0.44f, -5.0f, -0.25f);

    // 人物转移时，舞台退场动画
    public Ease ExitEase = Ease.Linear;
    // 人物转移时，舞台入场动画
    public Ease InEase = Ease.Linear;
    // 人物转移时间
    public float SpendTime = 0.5f;
    // 显示水面的时间
    public float ShowWaterTime = 0.75f;
    /// <summary>
    /// 性别按钮
    /// </summary>
    //=================================================================================
    public void OnClick_Sex()
    {
        // While the sex-change animation runs, the choice is only stored in showSex instead of
        // calling ChangeSex, so CreateSceneSys can apply it later.
        if (MonoSingleton<CreateSceneSys>.Inst.sexAnimatorIsPlaying)
        {
            MonoSingleton<CreateSceneSys>.Inst.showSex = GetSexKind();
            return;
        }
        MonoSingleton<CreateSceneSys>.Inst.ChangeSex(GetSexKind());
    }
    public void OnClick_RandomName()
    {
        PlayerName.text = GFunction.GetRandomName(GetSexKind());
    }
    void ShowArmsAnime()
    {
        switch (GetArmsKind())
        {
            // The cases follow GetArmsKind's codes, not toggle order: code 1 comes from
            // Arms3Toggle and plays Attack2, while code 2 comes from Arms2Toggle and plays
            // Attack3.
            case 0:
                MonoSingleton<CreateSceneSys>.Inst.PlayAni(EPlayAniType.Attack1);
                ArmsText.text = GText.Get(20539);
                break;
            case 1:
                MonoSingleton<CreateSceneSys>.Inst.PlayAni(EPlayAniType.Attack2);
                ArmsText.text = GText.Get(20538);
                break;
            case 2:
                MonoSingleton<CreateSceneSys>.Inst.PlayAni(EPlayAniType.Attack3);
                ArmsText.text = GText.Get(20540);
                break;
        }
    }
    public void OnClick_RandomAnime()
    {
        if (!MonoSingleton<CreateSceneSys>.Inst.isShowAni)
        {
            // The lock is only started when no animation is already showing, so repeated clicks
            // don't extend it; Update re-enables the button 0.9 s later.
            MonoSingleton<CreateSceneSys>.Inst.LockTime = Singleton<GData>.Inst.ServerDateTime.AddSeconds(0.9f);
            MonoSingleton<CreateSceneSys>.Inst.isShowAni = true;
            MonoSingleton<MultimediaSys>.Inst.PlayRandomRole(MonoSingleton<CreateSceneSys>.Inst.isShowAni);
        }
        // The integer overload of Random.Range excludes the upper bound, so iRandom is 0, 1 or 2.
        int iRandom = UnityEngine.Random.Range(0, 3);
        switch (iRandom)
        {
            case 0:
                MonoSingleton<CreateSceneSys>.Inst.PlayAni(EPlayAniType.Attack1);
                break;
            case 1:
                MonoSingleton<CreateSceneSys>.Inst.PlayAni(EPlayAniType.Attack2);
                break;
            case 2:
                MonoSingleton<CreateSceneSys>.Inst.PlayAni(EPlayAniType.Attack3);
                break;
            default:
                MonoSingleton<CreateSceneSys>.Inst.PlayAni(EPlayAniType.Attack1);
                break;
        }
    }
    #region
    /// <summary>
    /// Codes are not in toggle order: Arms1 gives 0, Arms2 gives 2 and Arms3 gives 1. The first
    /// toggle found on wins.
    /// </summary>
    public byte GetArmsKind()
    {
        if (this.Arms1Toggle.isOn)
        {
            return 0;
        }
        if (this.Arms2Toggle.isOn)
        {
            return 2;
        }
        if (this.Arms3Toggle.isOn)
        {
            return 1;
        }
        return KIND_ERROR;

    }
    #endregion
    /// <summary>
    /// Any state other than male, including both toggles off, counts as female (1).
    /// </summary>
    byte GetSexKind()
    {
        if (MaleToggle.isOn)
        {
            return 0;
        }
        // 女性
        return 1;
    }
    void ResetToggle()
    {
        // Cleared to 0 to match the male toggle switched on below.
        MonoSingleton<CreateSceneSys>.Inst.showSex = 0;
        // 重置性别
        if (MaleToggle)
        {
            // Each toggle is null-checked through Unity's object bool, so an unassigned field is
            // skipped instead of throwing.
            MaleToggle.isOn = true;
            MaleToggle.Select();
        }

        if (FemaleToggle)
        {
            FemaleToggle.isOn = false;
        }
        // 重置热兵器
        if (Arms1Toggle)
        {
            Arms1Toggle.isOn = true;
            Arms1Toggle.Select();
        }
        if (Arms2Toggle)
        {
            Arms2Toggle.isOn = false;
        }

        //法杖
        if (Arms3Toggle)
        {
            Arms3Toggle.isOn = false;
        }
    }

    /// <summary>
    /// 显示创建场景
    /// </summary>
    void ShowCreateScene()
    {
        // 清空登录场景加载的特效
        MonoSingleton<LoginSceneSys>.Inst.Clear();

        // The stage positions, eases and timings are handed over before LoadCreateScene is called.
        MonoSingleton<CreateSceneSys>.Inst.SetValue(TopPos, DownPos, ExitEase, InEase, SpendTime, ShowWaterTime);
        MonoSingleton<CreateSceneSys>.Inst.LoadCreateScene();
    }    
   
    public void OnClick_OK()
    {
        byte bySexKind = GetSexKind();
        byte byArmsKind = GetArmsKind();
        if (byArmsKind == KIND_ERROR)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Unknow, "Not Choose Arms");
            return;
        }

        // On a rejected name, the field is cleared and nothing is sent.
        if (!GText.CheckPlayCreatName(PlayerName.text))
        {
            PlayerName.text = string.Empty;
            return;
        }

        Singleton<LoginManager>.Inst.SendCreateRole(PlayerName.text, bySexKind, byArmsKind);
    }

    public void ShowQuickLoginInfo(bool isShow)
    {
        quickLoginInfoObj.SetActive(isShow);
        if (isShow)
        {
            //刷新最新的账号密码
            quickLoginInfoText.text = GText.Get(20296) +"："+ Singleton<LoginManager>.Inst.mNomalAcc.ToString()
                       + "\n" + GText.Get(20298) + "："+ Singleton<LoginManager>.Inst.mNomalPwd.ToString()
                       + "\n" + GText.Get(21396);
            // Called only after the account and password text has been refreshed.
            Singleton<LoginManager>.Inst.DoTakePhoto();
        }
    }
    void Update()
    {
        // Once server time reaches LockTime, the flag is cleared first. That way, the check below
        // only disables the button while the lock is still running.
        if (DateTime.Compare(MonoSingleton<CreateSceneSys>.Inst.LockTime, Singleton<GData>.Inst.ServerDateTime) <= 0)
        {
            MonoSingleton<CreateSceneSys>.Inst.isShowAni = false;
            if (!BtnChangeAni.enabled)
            {
                BtnChangeAni.enabled = true;
            }
        }
        // Example: OnShow sets LockTime to now + 4.5 s, so for those 4.5 s the button stays
        // disabled. After that, the branch above enables it again.
        if (MonoSingleton<CreateSceneSys>.Inst.isShowAni && BtnChangeAni.enabled)
        {
            BtnChangeAni.enabled = false;
        }
    }

    protected override void OnLoadComplete()
    {
        // Sets the default toggles as soon as the prefab loads, before the first OnShow.
        ResetToggle();
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            // 初始化
            PlayerName.text = string.Empty;
            ShowQuickLoginInfo(true);
            // ResetToggle must run before ShowArmsAnime so the first animation matches Arms1Toggle
            // (code 0, Attack1).
            ResetToggle();
            ShowArmsAnime();
            ShowCreateScene();
            MonoSingleton<MultimediaSys>.Inst.PlayAudio(4001, MultimediaSys.PlayMode.PlayOneShot, 1f);
            // Sets the 4.5-second intro lock; Update reads it to keep BtnChangeAni disabled.
            MonoSingleton<CreateSceneSys>.Inst.LockTime = Singleton<GData>.Inst.ServerDateTime.AddSeconds(4.5f);
            MonoSingleton<CreateSceneSys>.Inst.isShowAni = true;
        }
    }

    //占位名
    public override string ResName { get { return "UI102"; } }
}
