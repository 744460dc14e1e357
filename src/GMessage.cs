/*
 * Opens the single shared inquiry box and the message display, both fetched from the UGUIManager
 * singleton on every property read instead of being cached. Each Show method returns silently when
 * the component is missing, then registers click handlers by slot, with slot 0 for close and slots
 * 1 and 2 for the action buttons. Most then pass layout flags to CheckInquiryUI and finally fill
 * in the text. Handlers are set before the info call in every method, and because all variants
 * share one component, a new call replaces the slots of the previous box.
 */
using UnityEngine;
using MyIails;

public class GMessage : Singleton<GMessage>
{
	/// <summary>
	/// Looked up by the numeric id 1, the same id CloseMessageBox checks for visibility; a result
	/// that is not a UI001_PublicInquiry comes back as null through the as-cast.
	/// </summary>
	public UI001_PublicInquiry uiMessageBox
	{
		get
		{
			return MonoSingleton<UGUIManager>.Inst.GetUIComponent(1) as UI001_PublicInquiry;
		}
	}

	/// <summary>
	/// Unlike uiMessageBox, this looks the component up by the EUINum.AllMessage enum value.
	/// </summary>
	public UI005_AllMessage uiMessage
	{
		get
		{
			return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.AllMessage) as UI005_AllMessage;
		}
	}

	protected override void Init()
	{
	}

	/// <summary>
	/// Dereferences uiMessageBox with no existence check, so call it only while the inquiry box is
	/// loaded.
	/// </summary>
	public void InquiryUICloseBtnHide()
	{
		this.uiMessageBox.InquiryUICloseBtnHide();
	}

	public void ShowMessageBoxByOneBtn(string title, string message, OnClickEvent3 CloseEvent = null, int closeValue = 0, OnClickEvent3 FuncEvent = null, int FuncValue = 0, string FuncName = "", TextAnchor TextAnchor = TextAnchor.MiddleCenter)
	{
		// UnityEngine.Object's bool conversion is false both for null and for a destroyed
		// component, so this also covers a box whose object has been torn down.
		if (!this.uiMessageBox)
		{
			return;
		}
		// Only slots 0 and 2 are filled, so the single action button is slot 2; slot 1 keeps
		// whatever an earlier call registered.
		this.uiMessageBox.SetInquiryClickEvent(0, CloseEvent, closeValue, string.Empty);
		this.uiMessageBox.SetInquiryClickEvent(2, FuncEvent, FuncValue, FuncName);
		// The first flag is true in the one-button forms that leave slot 1 unregistered and false
		// in the two-button forms.
		this.uiMessageBox.CheckInquiryUI(true, false, false);
		this.uiMessageBox.SetInquiryInfo(title, message, TextAnchor, string.Empty, 0, 0);
	}

	public void ShowMessageBox(string title, string message, OnClickEvent3 closeEvent = null, int closeValue = 0, OnClickEvent3 FuncEvent_1 = null, int FuncValue_1 = 0, string FuncName_1 = "", OnClickEvent3 FuncEvent_2 = null, int FuncValue_2 = 0, string FuncName_2 = "", TextAnchor TextAnchor = TextAnchor.MiddleCenter)
	{
		if (!this.uiMessageBox)
		{
			return;
		}
		this.uiMessageBox.SetInquiryClickEvent(0, closeEvent, closeValue, string.Empty);
		this.uiMessageBox.SetInquiryClickEvent(1, FuncEvent_1, FuncValue_1, FuncName_1);
		this.uiMessageBox.SetInquiryClickEvent(2, FuncEvent_2, FuncValue_2, FuncName_2);
		this.uiMessageBox.CheckInquiryUI(false, false, false);
		this.uiMessageBox.SetInquiryInfo(title, message, TextAnchor, string.Empty, 0, 0);
	}

	public void ShowMessageBoxByNeedValue(string title, string message, string needTitle_1, Sprite needIcon_1, string needValue_1, string needTitle_2 = "", Sprite needIcon_2 = null, string needValue_2 = "", OnClickEvent3 closeEvent = null, int closeValue = 0, OnClickEvent3 FuncEvent_1 = null, int FuncValue_1 = 0, string FuncName_1 = "", OnClickEvent3 FuncEvent_2 = null, int FuncValue_2 = 0, string FuncName_2 = "")
	{
		if (!this.uiMessageBox)
		{
			return;
		}
		this.uiMessageBox.SetInquiryShopClickEvent(0, closeEvent, closeValue, string.Empty);
		this.uiMessageBox.SetInquiryShopClickEvent(1, FuncEvent_1, FuncValue_1, FuncName_1);
		this.uiMessageBox.SetInquiryShopClickEvent(2, FuncEvent_2, FuncValue_2, FuncName_2);
		// The one-button flag follows whether FuncEvent_1 is null, so omitting the first action
		// gives the one-button layout, and the second flag selects the shop layout that shows the
		// need rows.
		this.uiMessageBox.CheckInquiryUI(FuncEvent_1 == null, true, false);
		this.uiMessageBox.SetInquiryInfoShop(title, message, needTitle_1, needIcon_1, needValue_1, needTitle_2, needIcon_2, needValue_2);
	}

	public void ShowMessageBoxByCheckValue(string title, string message, int min = 0, int max = 1, int now = 0, OnClickEvent3 closeClickEvent = null, OnClickEvent3 funcClickEvent = null, string FuncName = "")
	{
		if (!this.uiMessageBox)
		{
			return;
		}
		// This variant registers only slots 0 and 1 and calls no CheckInquiryUI; min, max and now
		// (defaults 0, 1 and 0) go to the value selector.
		this.uiMessageBox.SetCheckValueClickEvent(0, closeClickEvent, string.Empty);
		this.uiMessageBox.SetCheckValueClickEvent(1, funcClickEvent, FuncName);
		this.uiMessageBox.SetCheckValueInfo(title, message, min, max, now);
	}

	public void ShowMessageBoxByCheckValue(string title, string message, int min, int max, int now = 0, string needTitle_1 = "", string needTitle_2 = "", Sprite needIcon_1 = null, Sprite needIcon_2 = null, string needValue_1 = "", string needValue_2 = "", OnClickEvent3 closeClickEvent = null, OnClickEvent3 funcClickEvent = null, string FuncName = "", OnClickEvent3 updateCallbackEvent = null)
	{
		if (!this.uiMessageBox)
		{
			return;
		}
		this.uiMessageBox.SetCheckValueShopClickEvent(0, closeClickEvent, string.Empty);
		this.uiMessageBox.SetCheckValueShopClickEvent(1, funcClickEvent, FuncName);
		// Slot 2 holds the update callback rather than a button action, and it gets no button
		// label.
		this.uiMessageBox.SetCheckValueShopClickEvent(2, updateCallbackEvent, string.Empty);
		this.uiMessageBox.SetCheckValueShopInfo(title, message, min, max, now, needTitle_1, needTitle_2, needIcon_1, needIcon_2, needValue_1, needValue_2);
	}

	/// <summary>
	/// Refreshes only the need values of an open shop check-value box without resetting its
	/// handlers or range; like InquiryUICloseBtnHide, it has no existence check.
	/// </summary>
	public void UpdateCheckValueShopNeedInfo(string needValue_1, string needValue_2 = "")
	{
		this.uiMessageBox.UpdateCheckValueShopNeedInfo(needValue_1, needValue_2);
	}

	public void ShowMessageTimeWaitBox(string title, string message, int Addmin = 0, OnClickEvent3 closeEvent = null, int closeValue = 0, OnClickEvent3 FuncEvent_1 = null, int FuncValue_1 = 0, string FuncName_1 = "", OnClickEvent3 FuncEvent_2 = null, int FuncValue_2 = 0, string FuncName_2 = "", string TimeText = "", int TimeUPRunEvent = 0, TextAnchor TextAnchor = TextAnchor.MiddleCenter)
	{
		if (!this.uiMessageBox)
		{
			return;
		}
		this.uiMessageBox.SetInquiryClickEvent(0, closeEvent, closeValue, string.Empty);
		this.uiMessageBox.SetInquiryClickEvent(1, FuncEvent_1, FuncValue_1, FuncName_1);
		this.uiMessageBox.SetInquiryClickEvent(2, FuncEvent_2, FuncValue_2, FuncName_2);
		this.uiMessageBox.CheckInquiryUI(false, false, false);
		// The caller's index goes to the time-up setting, while the one-button variant below fixes
		// it at 2.
		this.uiMessageBox.SetTimeUP_RunEvent(TimeUPRunEvent);
		this.uiMessageBox.SetInquiryInfo(title, message, TextAnchor, TimeText, Addmin, 0);
	}

	public void ShowMessageTimeWaitByOneBtn(string title, string message, int Addmin = 0, int AddSec = 0, OnClickEvent3 closeEvent = null, int closeValue = 0, OnClickEvent3 FuncEvent = null, int FuncValue = 0, string FuncName = "", string TimeText = "", TextAnchor TextAnchor = TextAnchor.MiddleCenter)
	{
		if (!this.uiMessageBox)
		{
			return;
		}
		this.uiMessageBox.SetInquiryClickEvent(0, closeEvent, closeValue, string.Empty);
		this.uiMessageBox.SetInquiryClickEvent(2, FuncEvent, FuncValue, FuncName);
		this.uiMessageBox.CheckInquiryUI(true, false, false);
		// Passes 2, the same index as the only action slot this variant registers.
		this.uiMessageBox.SetTimeUP_RunEvent(2);
		// Addmin and AddSec are passed through as the added minutes and seconds; the plain boxes
		// pass 0 for both.
		this.uiMessageBox.SetInquiryInfo(title, message, TextAnchor, TimeText, Addmin, AddSec);
	}

	public void ShowPromptMessageBox(string title, string message, string needTitle, Sprite needIcon, string needValue, OnClickEvent3 CloseEvent = null, int CloseValue = 0, OnClickEvent3 FuncEvent_1 = null, int FuncValue_1 = 0, string FuncName_1 = "", OnClickEvent3 FuncEvent_2 = null, int FuncValue_2 = 0, string FuncName_2 = "")
	{
		if (!this.uiMessageBox)
		{
			return;
		}
		this.uiMessageBox.SetPromptInquiryShopClickEvent(0, CloseEvent, CloseValue, string.Empty);
		this.uiMessageBox.SetPromptInquiryShopClickEvent(1, FuncEvent_1, FuncValue_1, FuncName_1);
		this.uiMessageBox.SetPromptInquiryShopClickEvent(2, FuncEvent_2, FuncValue_2, FuncName_2);
		// The third flag selects the prompt layout, and the one-button flag again follows whether
		// FuncEvent_1 is null.
		this.uiMessageBox.CheckInquiryUI(FuncEvent_1 == null, false, true);
		this.uiMessageBox.SetPromptInquiryShop(title, message, needTitle, needIcon, needValue);
	}

	/// <summary>
	/// Confirm/cancel form of the prompt box: the confirm button is slot 2 (the action slot of the
	/// form above), the cancel button slot 1 only closes the box.
	/// </summary>
	public void ShowPromptMessageBox(string title, string message, string needTitle, Sprite needIcon, string needValue, OnClickEvent3 CloseEvent = null, string ConfirmString = "", OnClickEvent3 ConfirmEvent = null, string CancelString = "")
	{
		if (!this.uiMessageBox)
		{
			return;
		}
		this.uiMessageBox.SetPromptInquiryShopClickEvent(0, CloseEvent, 0, string.Empty);
		this.uiMessageBox.SetPromptInquiryShopClickEvent(1, null, 0, CancelString);
		this.uiMessageBox.SetPromptInquiryShopClickEvent(2, ConfirmEvent, 0, ConfirmString);
		this.uiMessageBox.CheckInquiryUI(false, false, true);
		this.uiMessageBox.SetPromptInquiryShop(title, message, needTitle, needIcon, needValue);
	}

	/// <summary>
	/// Uses OnClickEvent4 handlers and only two slots, with no CheckInquiryUI call; slot 1 is the
	/// submit action.
	/// </summary>
	public void ShowEditAnnounceMessageBox(string title, string editPlaceholder, string precautions = "", string editInfo = "", int characterLimit = 0, OnClickEvent4 CloseEvent = null, int CloseValue = 0, OnClickEvent4 FuncEvent = null, int FuncValue = 0, string FuncName = "")
	{
		if (!this.uiMessageBox)
		{
			return;
		}
		this.uiMessageBox.SetEditAnnounceClickEvent(0, CloseEvent, CloseValue, string.Empty);
		this.uiMessageBox.SetEditAnnounceClickEvent(1, FuncEvent, FuncValue, FuncName);
		// The argument order differs from the parameter list: editInfo and characterLimit come
		// before editPlaceholder and precautions.
		this.uiMessageBox.SetEditAnnounce(title, editInfo, characterLimit, editPlaceholder, precautions);
	}

	/// <summary>
	/// These overloads differ only in the defaults they forward: a hero id of 0 and IsPressing
	/// false unless given.
	/// </summary>
	public void ShowMessage(EMessageType mType, string strText)
	{
		if (!this.uiMessage)
		{
			return;
		}
		this.uiMessage.SetMessageAndShow(mType, strText, 0, false);
	}

	public void ShowMessage(EMessageType mType, string strText, ushort usHeroID)
	{
		if (!this.uiMessage)
		{
			return;
		}
		this.uiMessage.SetMessageAndShow(mType, strText, usHeroID, false);
	}

	public void ShowMessage(EMessageType mType, string strText, bool IsPressing)
	{
		if (!this.uiMessage)
		{
			return;
		}
		this.uiMessage.SetMessageAndShow(mType, strText, 0, IsPressing);
	}

	/// <summary>
	/// Does not hide the box itself; it sets ClearAllReady on the component, and only while UI id 1
	/// is visible, so calling it while the box is hidden does nothing.
	/// </summary>
	public void CloseMessageBox()
	{
		if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(1))
		{
			this.uiMessageBox.ClearAllReady = true;
		}
	}
}
