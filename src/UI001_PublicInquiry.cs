/*
 * Drives one shared modal dialog that switches between a question, cost, prompt, quantity-picker
 * and text-entry layout. Callers first store a handler, value and label per button slot with the
 * Set...ClickEvent methods, then call a Set...Info method, which fills the panel, picks it through
 * ShowPanel and opens the screen through UGUIManager. A button press reads its stored handler and
 * closes the dialog, and only then invokes the handler, so the handler may open the dialog again.
 * Closing resets the countdown, hidden-close and time-up state. Update polls ClearAllReady and the
 * countdown every frame, and an expired countdown fires the chosen slot as if it had been clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// The shared dialog (GMessage): a question with up to three buttons (slot 0 closes, slots 1 and
/// 2 act), optionally with a countdown; a cost variant and a prompt variant showing what is
/// needed; a quantity picker (with or without costs); and a text-entry box. Every Set...Info call
/// lays its panel out and opens the dialog; a button runs its handler and closes it.
/// </summary>
public class UI001_PublicInquiry : BaseUGUI
{
    public const int BTN_COUNT = 3;
    public const int NEED_COUNT = 2;

    /// <summary>
    /// Shop and Prompt are overlays shown on top of the Inquiry panel (see ShowPanel), so all three
    /// use the same title, message and buttons.
    /// </summary>
    enum EPanel { Inquiry, Shop, Prompt, CheckValue, CheckValueShop, EditAnnounce }

    // Question panels (Inquiry, Shop, Prompt share title, message and buttons).
    public GameObject InquiryObj;
    public GameObject ShopObj;
    public GameObject PromptObj;
    public Text InquiryTitle;
    public Text InquiryMessage;
    public Text InquiryTime;
    public Button[] InquiryBtnAy = new Button[BTN_COUNT];
    public Text[] InquiryBtnNameAy = new Text[BTN_COUNT];
    public Text[] NeedTitleAy = new Text[NEED_COUNT];
    public Image[] NeedIconAy = new Image[NEED_COUNT];
    public Text[] NeedValueAy = new Text[NEED_COUNT];

    // Quantity picker (plain and with costs).
    public GameObject CheckValueObj;
    public GameObject CheckValueNeedObj;
    public Text CheckValueTitle;
    public Text CheckValueMessage;
    public Text CheckValueText;
    public Button BtnValueMinus;
    public Button BtnValuePlus;
    public Button BtnValueMax;
    /// <summary>
    /// The picker has only two buttons, but mCheckEvent keeps a third slot without a button, which
    /// SetNowValue uses as the change callback.
    /// </summary>
    public Button[] CheckValueBtnAy = new Button[BTN_COUNT - 1];
    public Text[] CheckValueBtnNameAy = new Text[BTN_COUNT - 1];
    public Text[] CheckNeedTitleAy = new Text[NEED_COUNT];
    public Image[] CheckNeedIconAy = new Image[NEED_COUNT];
    public Text[] CheckNeedValueAy = new Text[NEED_COUNT];

    // Text entry.
    public GameObject EditAnnounceObj;
    public Text EditTitle;
    public Text EditPrecautions;
    public InputField EditInput;
    public Text EditPlaceholder;
    public Button[] EditBtnAy = new Button[BTN_COUNT - 1];
    public Text[] EditBtnNameAy = new Text[BTN_COUNT - 1];

    /// <summary>
    /// Set by GMessage.CloseMessageBox; the dialog closes itself on its next frame.
    /// </summary>
    public bool ClearAllReady;

    /// <summary>
    /// Indexed by button slot. Close never clears these arrays, so a slot keeps its handler, value
    /// and label for later dialogs until it is set again.
    /// </summary>
    OnClickEvent3[] mInquiryEvent = new OnClickEvent3[BTN_COUNT];
    int[] mInquiryValue = new int[BTN_COUNT];
    OnClickEvent3[] mCheckEvent = new OnClickEvent3[BTN_COUNT];
    OnClickEvent4[] mEditEvent = new OnClickEvent4[BTN_COUNT - 1];
    int[] mEditValue = new int[BTN_COUNT - 1];

    bool mOneBtn;
    /// <summary>
    /// Stays set from an InquiryUICloseBtnHide call until Close, so the close button stays hidden
    /// whichever of that call and CheckInquiryUI comes first.
    /// </summary>
    bool mCloseBtnHide;
    /// <summary>
    /// -1 means an expired countdown only closes the dialog; Close resets it to -1.
    /// </summary>
    int mTimeUpRunEvent = -1;
    /// <summary>
    /// Wall-clock end of the countdown, taken from DateTime.Now, so changing the system clock
    /// shifts the remaining time.
    /// </summary>
    DateTime mEndTime;
    bool mCounting;
    string mTimeFormat = string.Empty;
    /// <summary>
    /// mNow is only written through SetNowValue, which keeps it within mMin..mMax.
    /// </summary>
    int mMin, mMax, mNow;

    public override string ResName { get { return "UI001"; } }

    protected override void InitBtnFunc()
    {
        for (int i = 0; i < InquiryBtnAy.Length; i++)
        {
            // Each listener captures its own copy of the index. Capturing i itself would give
            // every button its final value, 3, and clicking would index past the arrays.
            int idx = i;
            InquiryBtnAy[i].onClick.AddListener(() => OnInquiryClick(idx));
        }
        for (int i = 0; i < CheckValueBtnAy.Length; i++)
        {
            int idx = i;
            CheckValueBtnAy[i].onClick.AddListener(() => OnCheckValueClick(idx));
        }
        for (int i = 0; i < EditBtnAy.Length; i++)
        {
            int idx = i;
            EditBtnAy[i].onClick.AddListener(() => OnEditClick(idx));
        }
        // Out-of-range steps are clamped, so Minus at the minimum leaves the value unchanged but
        // still fires the change callback.
        BtnValueMinus.onClick.AddListener(() => SetNowValue(mNow - 1));
        BtnValuePlus.onClick.AddListener(() => SetNowValue(mNow + 1));
        BtnValueMax.onClick.AddListener(() => SetNowValue(mMax));
    }

    #region question dialogs
    /// <summary>
    /// oneBtn: only the close and the second action button show. shop / prompt pick the cost or the
    /// prompt layout; neither gives the plain question.
    /// </summary>
    public void CheckInquiryUI(bool oneBtn, bool shop, bool prompt)
    {
        mOneBtn = oneBtn;
        ShowPanel(prompt ? EPanel.Prompt : (shop ? EPanel.Shop : EPanel.Inquiry));
        // Slot 0 is the close button, slot 1 is hidden for one-button dialogs, and slot 2 always
        // shows.
        InquiryBtnAy[0].gameObject.SetActive(!mCloseBtnHide);
        InquiryBtnAy[1].gameObject.SetActive(!oneBtn);
        InquiryBtnAy[2].gameObject.SetActive(true);
    }

    public void InquiryUICloseBtnHide()
    {
        mCloseBtnHide = true;
        InquiryBtnAy[0].gameObject.SetActive(false);
    }

    public void SetInquiryClickEvent(int idx, OnClickEvent3 clickEvent, int value, string name)
    {
        // An index outside 0..2 is ignored without notice.
        if (idx < 0 || idx >= BTN_COUNT)
            return;
        mInquiryEvent[idx] = clickEvent;
        mInquiryValue[idx] = value;
        // An empty name keeps whatever label the button had from an earlier dialog.
        if (!string.IsNullOrEmpty(name))
            InquiryBtnNameAy[idx].text = name;
    }

    public void SetInquiryShopClickEvent(int idx, OnClickEvent3 clickEvent, int value, string name)
    {
        SetInquiryClickEvent(idx, clickEvent, value, name);
    }

    public void SetPromptInquiryShopClickEvent(int idx, OnClickEvent3 clickEvent, int value, string name)
    {
        SetInquiryClickEvent(idx, clickEvent, value, name);
    }

    /// <summary>
    /// Which button's handler runs when the countdown ends.
    /// </summary>
    public void SetTimeUP_RunEvent(int idx)
    {
        mTimeUpRunEvent = idx;
    }

    /// <summary>
    /// A countdown of addMin minutes and addSec seconds runs when either is above 0; timeText is
    /// its format ({0} = seconds left).
    /// </summary>
    public void SetInquiryInfo(string title, string message, TextAnchor anchor, string timeText, int addMin, int addSec)
    {
        InquiryTitle.text = title;
        InquiryMessage.text = message;
        InquiryMessage.alignment = anchor;
        // Passing all-empty data hides both cost rows, because SetNeed shows a row only when one
        // of its fields is given.
        SetNeed(NeedTitleAy, NeedIconAy, NeedValueAy, 0, string.Empty, null, string.Empty);
        SetNeed(NeedTitleAy, NeedIconAy, NeedValueAy, 1, string.Empty, null, string.Empty);
        // The countdown runs when the sum is positive in either part; for example, addMin 1 with
        // addSec -30 still counts down 30 seconds.
        mCounting = addMin > 0 || addSec > 0;
        // Without a format, the label shows the bare number of seconds left.
        mTimeFormat = string.IsNullOrEmpty(timeText) ? "{0}" : timeText;
        InquiryTime.gameObject.SetActive(mCounting);
        if (mCounting)
        {
            mEndTime = DateTime.Now.AddMinutes(addMin).AddSeconds(addSec);
            // Fills the label at once, so 0 minutes and 10 seconds shows "10" before the first
            // Update.
            UpdateTime();
        }
        // Open clears ClearAllReady, so a close request left over from the previous dialog cannot
        // close this one.
        Open();
    }

    public void SetInquiryInfoShop(string title, string message, string needTitle_1, Sprite needIcon_1, string needValue_1, string needTitle_2, Sprite needIcon_2, string needValue_2)
    {
        InquiryTitle.text = title;
        InquiryMessage.text = message;
        SetNeed(NeedTitleAy, NeedIconAy, NeedValueAy, 0, needTitle_1, needIcon_1, needValue_1);
        SetNeed(NeedTitleAy, NeedIconAy, NeedValueAy, 1, needTitle_2, needIcon_2, needValue_2);
        // The cost layout never counts down, even if a countdown from an earlier dialog was still
        // running.
        mCounting = false;
        InquiryTime.gameObject.SetActive(false);
        Open();
    }

    public void SetPromptInquiryShop(string title, string message, string needTitle, Sprite needIcon, string needValue)
    {
        // The prompt layout uses only the first cost row; the second is hidden through empty
        // values.
        SetInquiryInfoShop(title, message, needTitle, needIcon, needValue, string.Empty, null, string.Empty);
    }

    void OnInquiryClick(int idx)
    {
        OnClickEvent3 clickEvent = mInquiryEvent[idx];
        int value = mInquiryValue[idx];
        // Closing happens before the handler runs, so a handler that reopens the dialog is not
        // undone by Close's resets. The slot is still invoked even when its button is hidden, for
        // example on time-up.
        Close();
        if (clickEvent != null)
            clickEvent(InquiryBtnAy[idx].gameObject, value);
    }
    #endregion

    #region quantity picker
    /// <summary>
    /// Slot 0 closes, slot 1 confirms (its handler gets the chosen amount), slot 2 is called with
    /// the amount whenever it changes.
    /// </summary>
    public void SetCheckValueClickEvent(int idx, OnClickEvent3 clickEvent, string name)
    {
        if (idx < 0 || idx >= BTN_COUNT)
            return;
        mCheckEvent[idx] = clickEvent;
        // Slot 2 is accepted but has no label, because it has no button.
        if (idx < CheckValueBtnNameAy.Length && !string.IsNullOrEmpty(name))
            CheckValueBtnNameAy[idx].text = name;
    }

    public void SetCheckValueShopClickEvent(int idx, OnClickEvent3 clickEvent, string name)
    {
        SetCheckValueClickEvent(idx, clickEvent, name);
    }

    public void SetCheckValueInfo(string title, string message, int min, int max, int now)
    {
        // The plain picker drops any change callback, so setting slot 2 before this call has no
        // effect. The cost variant keeps slot 2, so its callback must be set before
        // SetCheckValueShopInfo.
        mCheckEvent[2] = null;
        CheckValueNeedObj.SetActive(false);
        OpenCheckValue(title, message, min, max, now);
    }

    public void SetCheckValueShopInfo(string title, string message, int min, int max, int now, string needTitle_1, string needTitle_2, Sprite needIcon_1, Sprite needIcon_2, string needValue_1, string needValue_2)
    {
        CheckValueNeedObj.SetActive(true);
        SetNeed(CheckNeedTitleAy, CheckNeedIconAy, CheckNeedValueAy, 0, needTitle_1, needIcon_1, needValue_1);
        SetNeed(CheckNeedTitleAy, CheckNeedIconAy, CheckNeedValueAy, 1, needTitle_2, needIcon_2, needValue_2);
        OpenCheckValue(title, message, min, max, now);
    }

    public void UpdateCheckValueShopNeedInfo(string needValue_1, string needValue_2)
    {
        CheckNeedValueAy[0].text = needValue_1;
        CheckNeedValueAy[1].text = needValue_2;
    }

    void OpenCheckValue(string title, string message, int min, int max, int now)
    {
        ShowPanel(EPanel.CheckValue);
        CheckValueTitle.text = title;
        CheckValueMessage.text = message;
        mMin = min;
        // A max below min collapses the range; for example, min 5 and max 3 allow only 5.
        mMax = Math.Max(min, max);
        // Clamps the starting amount and fires the change callback once on opening; for example,
        // now 0 with min 1 shows 1.
        SetNowValue(now);
        Open();
    }

    void SetNowValue(int value)
    {
        // Every change goes through this clamp, so Plus at mMax or Max leaves mNow at mMax.
        mNow = Mathf.Clamp(value, mMin, mMax);
        CheckValueText.text = mNow.ToString();
        if (mCheckEvent[2] != null)
            mCheckEvent[2](CheckValueText.gameObject, mNow);
    }

    void OnCheckValueClick(int idx)
    {
        OnClickEvent3 clickEvent = mCheckEvent[idx];
        // Close leaves mNow untouched, so the confirm handler gets the clamped amount shown at the
        // click.
        Close();
        if (clickEvent != null)
            clickEvent(CheckValueBtnAy[idx].gameObject, mNow);
    }
    #endregion

    #region text entry
    public void SetEditAnnounceClickEvent(int idx, OnClickEvent4 clickEvent, int value, string name)
    {
        // Only two slots exist here, unlike the three of the other panels.
        if (idx < 0 || idx >= mEditEvent.Length)
            return;
        mEditEvent[idx] = clickEvent;
        mEditValue[idx] = value;
        if (!string.IsNullOrEmpty(name))
            EditBtnNameAy[idx].text = name;
    }

    /// <summary>
    /// characterLimit 0 means no limit.
    /// </summary>
    public void SetEditAnnounce(string title, string editInfo, int characterLimit, string editPlaceholder, string precautions)
    {
        ShowPanel(EPanel.EditAnnounce);
        EditTitle.text = title;
        // A characterLimit of 0 means no limit.
        EditInput.characterLimit = characterLimit;
        EditInput.text = editInfo;
        EditPlaceholder.text = editPlaceholder;
        EditPrecautions.text = precautions;
        Open();
    }

    void OnEditClick(int idx)
    {
        OnClickEvent4 clickEvent = mEditEvent[idx];
        int value = mEditValue[idx];
        // The text is read at the click and passed to the handler together with the slot's stored
        // value.
        string text = EditInput.text;
        Close();
        if (clickEvent != null)
            clickEvent(EditBtnAy[idx].gameObject, value, text);
    }
    #endregion

    static void SetNeed(Text[] titleAy, Image[] iconAy, Text[] valueAy, int idx, string title, Sprite icon, string value)
    {
        // A row shows when any of its three fields is given; the icon shows only with a sprite.
        // For example, title "Gold", no icon and value "100" show the title and the value only.
        bool show = !string.IsNullOrEmpty(title) || icon != null || !string.IsNullOrEmpty(value);
        titleAy[idx].gameObject.SetActive(show);
        iconAy[idx].gameObject.SetActive(show && icon != null);
        valueAy[idx].gameObject.SetActive(show);
        titleAy[idx].text = title;
        iconAy[idx].sprite = icon;
        valueAy[idx].text = value;
    }

    void ShowPanel(EPanel panel)
    {
        // Exactly one layout group is active afterwards, with InquiryObj kept on under the Shop
        // and Prompt overlays.
        InquiryObj.SetActive(panel == EPanel.Inquiry || panel == EPanel.Shop || panel == EPanel.Prompt);
        ShopObj.SetActive(panel == EPanel.Shop);
        PromptObj.SetActive(panel == EPanel.Prompt);
        CheckValueObj.SetActive(panel == EPanel.CheckValue);
        EditAnnounceObj.SetActive(panel == EPanel.EditAnnounce);
    }

    void Open()
    {
        ClearAllReady = false;
        MonoSingleton<UGUIManager>.Inst.OpenUI(UINum);
    }

    void Close()
    {
        mCounting = false;
        mCloseBtnHide = false;
        mTimeUpRunEvent = -1;
        // Only the per-dialog flags are reset, so the next dialog starts with the close button
        // visible, no countdown and no time-up action.
        MonoSingleton<UGUIManager>.Inst.CloseUI(UINum, true);
    }

    void UpdateTime()
    {
        // Rounds up, so 2.3 seconds left shows 3 and 0 appears only once time is up; Max keeps
        // times in the past at 0.
        int left = Math.Max(0, (int)Math.Ceiling((mEndTime - DateTime.Now).TotalSeconds));
        InquiryTime.text = string.Format(mTimeFormat, left);
    }

    void Update()
    {
        // A close request is handled before the countdown, so it wins when both happen on the same
        // frame.
        if (ClearAllReady)
        {
            ClearAllReady = false;
            Close();
            return;
        }
        if (!mCounting)
            return;
        UpdateTime();
        // Checked after UpdateTime, so the last frame of a countdown shows 0.
        if (DateTime.Now >= mEndTime)
        {
            // If the time-up slot is 0..2, its handler runs with its stored value, which closes
            // the dialog first; any other index just closes it.
            mCounting = false;
            // Time up acts as a click on the chosen button, or just closes.
            if (mTimeUpRunEvent >= 0 && mTimeUpRunEvent < BTN_COUNT)
                OnInquiryClick(mTimeUpRunEvent);
            else
                Close();
        }
    }
}
