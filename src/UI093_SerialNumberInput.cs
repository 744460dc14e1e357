/*
 * Runs a one- or two-field code entry dialog whose layout, confirm action and length limits are
 * chosen from a kind number passed when the UI opens. OnShow converts the first page value to
 * eSNKind. SetBtnFun then picks the layout, wires the confirm button to a handler on
 * SerialNumberInputSys and sets the character limits. On confirm the typed values are copied into
 * SerialNumberInputSys and the handler runs. Close then hides the dialog and blanks both the
 * fields and the stored values.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI093_SerialNumberInput : BaseUGUI
{
    [SerializeField]
    private Text mTitle;

    [SerializeField]
    private Button mBtn;

    [SerializeField]
    private InputField mSerialNumber;

    [SerializeField]
    private InputField mPassWord;

    [SerializeField]
    private GameObject mPWObj;

    [SerializeField]
    private RectTransform mSNTransform;

    public void Close()
    {
        MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.SerialNumberInput, true);

        // Clear runs after CloseUI and wipes the stored serial number and password, so a handler
        // only has them for the length of its own call.
        Clear();
    }

    private void Clear()
    {
        mSerialNumber.text = string.Empty;
        mPassWord.text = string.Empty;
        Singleton<SerialNumberInputSys>.Inst.SerialNumber = string.Empty;
        Singleton<SerialNumberInputSys>.Inst.PassWord = string.Empty;
    }

    public void SetPWObj(bool Flag)
    {
        mPWObj.SetActive(Flag);
    }

    public void SetSNTransform(Vector2 vect2)
    {
        mSNTransform.anchoredPosition = vect2;
    }

    public void SetTitle(string titleName)
    {
        mTitle.text = titleName;
    }

    public void SetSerialNumberHint(string hintName)
    {
        mSerialNumber.textComponent.text = hintName;
    }

    public void SetPassWordHint(string hintName)
    {
        mPassWord.textComponent.text = hintName;
    }

    public void SetSerialNumberLimit(int Limit)
    {
        mSerialNumber.characterLimit = Limit;
    }

    public void SetPassWordLimit(int Limit)
    {
        mPassWord.characterLimit = Limit;
    }

    public void BtnFun(Action callBack)
    {
        // Removing the old listeners first keeps one handler per opening. Without it, each
        // reopening would add another, and confirm would run them all.
        mBtn.onClick.RemoveAllListeners();
        mBtn.onClick.AddListener(() =>
        {
            // The typed values are placed on SerialNumberInputSys before callBack runs, so the
            // handler can reach them there before Close clears them.
            Singleton<SerialNumberInputSys>.Inst.SerialNumber = mSerialNumber.text;
            Singleton<SerialNumberInputSys>.Inst.PassWord = mPassWord.text;
            callBack();
            Close();
        });
    }

    private void SetOneField()
    {
        SetPWObj(false);
        // The single-field layout hides the password block and moves the serial field to
        // ONE_FIELD_POS. SetTwoField moves it back to ORIGINAL_POS.
        SetSNTransform(Singleton<SerialNumberInputSys>.Inst.ONE_FIELD_POS);
        SetTitle(GText.Get(38227));
        SetPassWordHint(GText.Get(38229));
    }

    private void SetTwoField()
    {
        SetPWObj(true);
        SetSNTransform(Singleton<SerialNumberInputSys>.Inst.ORIGINAL_POS);
        SetTitle(GText.Get(38227));
        SetPassWordHint(GText.Get(38229));
        SetSerialNumberHint(GText.Get(38230));
    }

    private void SetBtnFun(SerialNumberInputSys.eSNKind Kind)
    {
        switch (Kind)
        {
            case SerialNumberInputSys.eSNKind.MyCard:
                SetTwoField();
                BtnFun(Singleton<SerialNumberInputSys>.Inst.MyCardProtocal);
                SetSerialNumberLimit(Singleton<SerialNumberInputSys>.Inst.MYCARD_LIMIT);
                SetPassWordLimit(Singleton<SerialNumberInputSys>.Inst.MYCARD_LIMIT);
                break;
            case SerialNumberInputSys.eSNKind.NineCard:
                SetTwoField();
                BtnFun(Singleton<SerialNumberInputSys>.Inst.NineCardProtocal);
                SetSerialNumberLimit(Singleton<SerialNumberInputSys>.Inst.NINECARD_LIMIT);
                SetPassWordLimit(Singleton<SerialNumberInputSys>.Inst.NINECARD_LIMIT);
                break;
            case SerialNumberInputSys.eSNKind.ChangePrize:
                SetOneField();
                // Only the serial-number limit is set here, since this layout hides the password
                // field.
                BtnFun(Singleton<SerialNumberInputSys>.Inst.ChangePrize);
                SetSerialNumberLimit(Singleton<SerialNumberInputSys>.Inst.CHANGE_PRIZE_LIMITE);
                break;
            default:
                // A kind outside the three handled ones closes the dialog at once.
                Close();
                break;
        }
    }

    public override string ResName
    {
        get
        {
            return name;
        }
    }

    protected override void OnShow(int[] pageAy)
    {
        SetBtnFun(pageAy[0].ToEnum<SerialNumberInputSys.eSNKind>());
    }
}
