/*
 * Keeps groups of UI elements colored to match a normal or dimmed state, with the kind of group
 * chosen by m_GroupType. Awake wraps plain panels, child Buttons or child Toggles in structs that
 * record each panel's Text and Image components. Setters only change a state and raise a refresh
 * flag, and the next Update repaints. Buttons can form a tab row with a sliding anchor, and
 * toggles a group with one on.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MultiGroupManager : MonoBehaviourEx {

	/// <summary>
	/// Wraps one panel's Text and Image components. The normal state restores each Text's recorded
	/// color and sets every Image to GColor.Game_Color_1, while the other state paints both with
	/// GColor.Game_Color_91. Because it is a struct, changes must go through its array element or
	/// field, since changes made to a copy are lost.
	/// </summary>
	[System.Serializable]
	public struct SGameObjectColorManager {
		public GameObject Panel;
		public bool ShowNormalColor;
		public bool ColorRefresh;
		public Text[] TextAy;
		public Color[] TextColorAy;
		public Image[] ImgAy;

		public bool IsNormalColor {
			get { 
				return ShowNormalColor; 
			}
			set {
				ShowNormalColor = value;
				ColorRefresh = true;
			}
		}

		public void Init(){
			// Arrays set in the inspector are kept; an empty one is gathered from the panel and
			// its active children, and if either text array is empty, both are rebuilt.
			if(TextAy == null || TextAy.Length == 0 || TextColorAy == null || TextColorAy.Length == 0){
				InitTextColor(Panel);
			}
			if(ImgAy == null || ImgAy.Length == 0){
				InitImageColor(Panel);
			}
			ShowNormalColor = true;
			ColorRefresh = true;
		}

		void InitTextColor(GameObject Panel){
			TextAy = Panel.GetComponentsInChildren<Text>();
			// Captured once here, these are the colors that SetColor(0) restores later.
			TextColorAy = new Color[TextAy.Length];
			for(int i = 0, max = TextAy.Length; i < max; ++i){
				TextColorAy[i] = TextAy[i].color;
			}
		}
		void InitImageColor(GameObject Panel){
			ImgAy = Panel.GetComponentsInChildren<Image>();
		}

		public void Update(){
			if(ColorRefresh){
				if(ShowNormalColor == true){
					SetColor(0);
				}else{
					SetColor(1);
				}
				ColorRefresh = false;
			}
		}

		public void SetColor(int ColorKey){
			if(ColorKey == 0){
				// Restoring by index needs TextColorAy to be at least as long as TextAy.
				for(int i = 0, max = TextAy.Length; i < max; ++i){
					TextAy[i].color = TextColorAy[i];
				}
				ImageArrayColor = GColor.Game_Color_1;
			}
			else if(ColorKey == 1){
				TextArrayColor = GColor.Game_Color_91;
				ImageArrayColor = GColor.Game_Color_91;
			}
		}

		public Color TextArrayColor{
			set{
				for(int i = 0, max = TextAy.Length; i < max; ++i){
					TextAy[i].color = value;
				}
			}
		}

		public Color ImageArrayColor{
			set{
				for(int i = 0, max = ImgAy.Length; i < max; ++i){
					ImgAy[i].color = value;
				}
			}
		}

	}


	/// <summary>
	/// Pairs a Button with a color manager for its own GameObject, so the colors follow whether the
	/// button is interactable.
	/// </summary>
	[System.Serializable]
	public struct SButtonColorManager {
		public Button BtnColorControl;
		public GameObject Panel { 
			get { return BtnColorControl.gameObject; }
		}

		public bool Interactable;
		public bool IsInteractable{
			get { 
				return Interactable; 
			}
			set{
				Interactable = value;
				BtnColorControl.interactable = Interactable;
				ColorRefresh = true;
			}
		}

		public bool ColorRefresh;

		public SGameObjectColorManager ColorManager;

		public Sprite BtnBGSprite { 
			// Index 0 is the first Image found, which is the Button object's own Image when it has
			// one, since an object's own components come before its children's.
			get { return ColorManager.ImgAy[0].sprite; }
			set { ColorManager.ImgAy[0].sprite = value; }
		}

		public string BtnText { 
			get { return ColorManager.TextAy[0].text; }
			set { ColorManager.TextAy[0].text = value; }
		}

		public void Init(){
			ColorManager.Panel = Panel;
			ColorManager.Init();
			IsInteractable = BtnColorControl.interactable;
		}

		public void Update(){
			// A change takes two frames: this frame passes the flag to the color manager, and the
			// color manager's own Update repaints on the next one.
			if(ColorRefresh){
				BtnColorControl.interactable = Interactable;
				ColorManager.IsNormalColor = Interactable;
				ColorRefresh = false;
			}else{
				ColorManager.Update();
			}
		}
	}

	/// <summary>
	/// A row of buttons; in tab mode only the NowTab button shows normal colors, and an optional
	/// anchor image slides under it.
	/// </summary>
	[System.Serializable]
	public struct SButtonColorGroup {
		public bool IsTabGroup;
		public RectTransform m_rtBtnAnchor;

		int m_NowTab;
		public int NowTab{ 
			get { 
				return m_NowTab; 
			} 
			set {
				// Only the old and new tabs are recolored; an index outside the array throws.
				int NowIdx = m_NowTab;
				int NewIdx = value;
				if(NowIdx == NewIdx){ return; }
				BtnColorManagerAy[NowIdx].ColorManager.IsNormalColor = false;
				BtnColorManagerAy[NewIdx].ColorManager.IsNormalColor = true;
				m_NowTab = NewIdx;
			}
		}

		public bool ColorRefresh;
		public SButtonColorManager[] BtnColorManagerAy;

		public void Init(Button[] BtnAy, GameObject Parent){
			// Inspector entries are used as given; with none, one entry is built per active child
			// Button, in GetComponentsInChildren order.
			int RowNum = BtnColorManagerAy.Length;
			if(RowNum > 0){
				for(int i = 0, max = RowNum; i < max; ++i){
					BtnColorManagerAy[i].Init();
				}
			}else{
				RowNum = BtnAy.Length;
				BtnColorManagerAy = new SButtonColorManager[RowNum];
				for(int i = 0, max = RowNum; i < max; ++i){
					BtnColorManagerAy[i].BtnColorControl = BtnAy[i];
					BtnColorManagerAy[i].Init();
				}
			}

			if(m_rtBtnAnchor == null){
				// With no anchor assigned, one is looked up under Parent as imgBtnAnchor; if none
				// is found, anchor moves are skipped.
				Image imgAnchor = ComponentUtil.GetComponentInChild<Image>(Parent, "imgBtnAnchor");
				if(imgAnchor != null){
					m_rtBtnAnchor = imgAnchor.rectTransform;
				}
			}

			ColorRefresh = true;
		}

		public void Update(){
			if(ColorRefresh){
				for(int i = 0, max = BtnColorManagerAy.Length; i < max; ++i){
					// Self-assignment runs the setter, which pushes each stored flag to its Button
					// and queues a per-button repaint; tab mode cancels that repaint so the tab
					// color set next is not replaced by the interactable color.
					BtnColorManagerAy[i].IsInteractable = BtnColorManagerAy[i].IsInteractable;
					if(IsTabGroup == true){
						BtnColorManagerAy[i].ColorManager.IsNormalColor = (NowTab == i);
						BtnColorManagerAy[i].ColorRefresh = false;
					}
				}
				UpdateAnchorPos();
				ColorRefresh = false;
			}else{
				for(int i = 0, max = BtnColorManagerAy.Length; i < max; ++i){
					BtnColorManagerAy[i].Update();
				}
			}
		}

		void UpdateAnchorPos(){
			if(m_rtBtnAnchor != null){
				Vector3 Pos = m_rtBtnAnchor.localPosition;
				// Only x follows the tab's button, and both positions are local, so they line up
				// only when the anchor and the buttons share a parent space.
				Pos.x = BtnColorManagerAy[m_NowTab].BtnColorControl.transform.localPosition.x;
				m_rtBtnAnchor.localPosition = Pos;
			}
		}
			
		public void OnTabBtnClickEvent(int Idx){
			if(IsTabGroup == true){
				NowTab = Idx;
			}else{
				m_NowTab = Idx;
			}
			UpdateAnchorPos();
		}

		public void SetButtonInteractable(int Idx, bool Interactable){
			// In tab mode the current tab keeps its interactable state; out-of-range indices are
			// ignored.
			if(IsTabGroup == true && Idx == NowTab){ return; }
			if(Idx > -1 && Idx < BtnColorManagerAy.Length){
				BtnColorManagerAy[Idx].IsInteractable = Interactable;
				if(IsTabGroup == true){
					BtnColorManagerAy[Idx].ColorRefresh = false;
				}
			}
		}

		public void SetButtonBG(int Idx, Sprite SpriteBG){
			if(Idx > -1 && Idx < BtnColorManagerAy.Length){
				BtnColorManagerAy[Idx].BtnBGSprite = SpriteBG;
			}
		}

		public void SetButtonText(int Idx, string Text){
			if(Idx > -1 && Idx < BtnColorManagerAy.Length){
				BtnColorManagerAy[Idx].BtnText = Text;
			}
		}
	}

	/// <summary>
	/// Like the button wrapper but for a Toggle; ImgAy[0] is taken as the background and ImgAy[1]
	/// as the icon, in the order the images were found.
	/// </summary>
	[System.Serializable]
	public struct SToggleColorManager {
		public Toggle TglColorControl;
		public GameObject Panel { 
			get { return TglColorControl.gameObject; }
		}

		public bool IsOn { 
			get {
				return TglColorControl.isOn; 
			} 
			set {
				TglColorControl.isOn = value;
			} 
		}

		public bool Interactable;
		public bool IsInteractable{
			get { 
				return Interactable; 
			}
			set{
				Interactable = value;
				TglColorControl.interactable = Interactable;
				ColorRefresh = true;
			}
		}

		public bool ColorRefresh;
		public SGameObjectColorManager ColorManager;


		public void Init(){
			ColorManager.Panel = Panel;
			ColorManager.Init();
			IsInteractable = TglColorControl.interactable;
		}

		public void Update(){
			if(ColorRefresh){
				TglColorControl.interactable = Interactable;
				ColorManager.IsNormalColor = Interactable;
				ColorRefresh = false;
			}else{
				ColorManager.Update();
			}
		}

		public bool ShowToggleBG { 
			get{ return ColorManager.ImgAy[0].enabled; }
			set {  ColorManager.ImgAy[0].enabled = value; }
		}
		public Sprite TglSprite { 
			get{ return ColorManager.ImgAy[1].sprite; }
			set {  ColorManager.ImgAy[1].sprite = value; }
		}
		public string TglText { 
			get { return ColorManager.TextAy[0].text; }
			set { ColorManager.TextAy[0].text = value; }
		}
	}

	/// <summary>
	/// With IsOneToggleOn the toggles act as a group in which NowIsOn, starting at 0, marks the one
	/// that is on.
	/// </summary>
	[System.Serializable]
	public struct SToggleColorGroup {
		int m_NowIsOn;
		public int NowIsOn { 
			get { 
				return m_NowIsOn; 
			} 
			set {
				// Only the previous toggle is switched off; OnToggleIsOnEvent sets this after
				// finding the new one already on.
				int prevIdx = m_NowIsOn;
				int NewIdx = value;

				if(prevIdx == NewIdx){ return; }
				m_NowIsOn = NewIdx;
				TglColorManagerAy[prevIdx].IsOn = false;
			}
		}

		public bool IsOneToggleOn;
		public bool AllowSwitchOff;
		public bool GroupRefresh;

		public SToggleColorManager[] TglColorManagerAy;

		public void Init(Toggle[] TglAy){
			int RowNum = TglColorManagerAy.Length;
			if(RowNum > 0){
				for(int i = 0, max = TglColorManagerAy.Length; i < max; ++i){
					TglColorManagerAy[i].Init();
				}
			}else{
				RowNum = TglAy.Length;
				TglColorManagerAy = new SToggleColorManager[RowNum];
				for(int i = 0, max = RowNum; i < max; ++i){
					TglColorManagerAy[i].TglColorControl = TglAy[i];
					TglColorManagerAy[i].Init();
				}
			}
			GroupRefresh = true;
		}

		public void Update(){
			if(GroupRefresh){
				for(int i = 0, max = TglColorManagerAy.Length; i < max; ++i){
					// AllowSwitchOff exits at once, so no state is forced; otherwise, in one-on
					// mode, each toggle is set on only when its index equals NowIsOn.
					if(AllowSwitchOff) {break;}
					if(IsOneToggleOn){
						TglColorManagerAy[i].IsOn = (NowIsOn == i);
					}
				}
				GroupRefresh = false;
			}else{
				for(int i = 0, max = TglColorManagerAy.Length; i < max; ++i){
					TglColorManagerAy[i].Update();
				}
			}
		}

		public void OnToggleIsOnEvent(int Idx){
			if(IsOneToggleOn == false){ return; }
			// Example: with toggle 2 on and toggle 0 switched on, NowIsOn becomes 0 and toggle 2
			// is set off; switching the current one off without AllowSwitchOff turns it back on.
			// An index outside the array throws.
			if(TglColorManagerAy[Idx].IsOn){
				NowIsOn = Idx;
			}else{
				if(!AllowSwitchOff && Idx == NowIsOn){
					TglColorManagerAy[Idx].IsOn = true;
				}
			}
		}

		public void SetToggleInteractable(int Idx, bool Interactable){
			if(IsOneToggleOn == true && Idx == NowIsOn){ return; }
			if(Idx > -1 && Idx < TglColorManagerAy.Length){
				TglColorManagerAy[Idx].IsInteractable = Interactable;
			}
		}

		public void ShowToggleBG(int Idx, bool Show){
			if(Idx > -1 && Idx < TglColorManagerAy.Length){
				TglColorManagerAy[Idx].ShowToggleBG = Show;
			}
		}

		public void SetToggleIcon(int Idx, Sprite Sprite){
			if(Idx > -1 && Idx < TglColorManagerAy.Length){
				TglColorManagerAy[Idx].TglSprite = Sprite;
			}
		}

		public void SetToggleText(int Idx, string Text){
			if(Idx > -1 && Idx < TglColorManagerAy.Length){
				TglColorManagerAy[Idx].TglText = Text;
			}
		}
	}

	/// <summary>
	/// Chooses which group Init and Update use; NoneGroup makes both do nothing.
	/// </summary>
	public enum GroupType{
		NoneGroup = 0,
		ObjectGroup,
		ButtonGroup,
		ToggleGroup
	}
	public GroupType m_GroupType;

	/// <summary>
	/// Used only when m_objColorGroupAy is empty: a name of Row with a count of 3 finds children
	/// Row0, Row1 and Row2.
	/// </summary>
	public string m_ObjectGroupName;
	public int m_ObjectNum;
	public SGameObjectColorManager[] m_objColorGroupAy;
	public SButtonColorGroup m_ButtonGroup;
	public SToggleColorGroup m_ToggleGroup;

	void Awake(){
		Init();
	}

	void Start(){
	}

	void Init(){
		if(m_GroupType == GroupType.ObjectGroup){
			int RowNum = m_objColorGroupAy.Length;
			if(RowNum > 0){
				for(int i = 0, max = RowNum; i < max; ++i){
					m_objColorGroupAy[i].Init();
				}
			}else{
				if(m_ObjectNum > 0){
					m_objColorGroupAy = new SGameObjectColorManager[m_ObjectNum];
					for(int i = 0, max = m_ObjectNum; i < max; ++i){
						string sGroupObjectName = m_ObjectGroupName + i;
						m_objColorGroupAy[i].Panel = GameObjectUtil.FindChildGameObjectByName(this.gameObject, sGroupObjectName);
						m_objColorGroupAy[i].Init();
					}
				}else{
					// With neither entries nor a count, the whole GameObject becomes one panel.
					m_objColorGroupAy = new SGameObjectColorManager[1];
					m_objColorGroupAy[0].Panel = this.gameObject;
					m_objColorGroupAy[0].Init();
				}
			}
		}else if(m_GroupType == GroupType.ButtonGroup){
			Button[] BtnAy = this.gameObject.GetComponentsInChildren<Button>();
			m_ButtonGroup.Init(BtnAy, this.gameObject);
		}else if(m_GroupType == GroupType.ToggleGroup){
			Toggle[] TglAy = this.gameObject.GetComponentsInChildren<Toggle>();
			m_ToggleGroup.Init(TglAy);
		}
	}


	void Update(){
		if(m_GroupType == GroupType.ObjectGroup){
			for(int i = 0, max = m_objColorGroupAy.Length; i < max; ++i){
				m_objColorGroupAy[i].Update();
			}
		}else if(m_GroupType == GroupType.ButtonGroup){
			m_ButtonGroup.Update();
		}else if(m_GroupType == GroupType.ToggleGroup){
			m_ToggleGroup.Update();
		}
	}

	public void SetObjectManagerColor(int Idx, bool ShowNormalColor) {
		if(Idx > -1 && Idx < m_objColorGroupAy.Length){
			m_objColorGroupAy[Idx].IsNormalColor = ShowNormalColor;
		}
	}

	public void SetAllObjectManagerColor(bool ShowNormalColor) {
		for(int i = 0, max = m_objColorGroupAy.Length; i < max; ++i){
			m_objColorGroupAy[i].IsNormalColor = ShowNormalColor;
		}
	}
		
	public int NowTab {
		get { return m_ButtonGroup.NowTab; }
	}

	/// <summary>
	/// These forwarders act on the struct fields in place, so changes persist between frames.
	/// </summary>
	public void OnTabBtnClickEvent(int Idx){
		m_ButtonGroup.OnTabBtnClickEvent(Idx);
	}

	/// <summary>
	/// With CallClick the tab's button also raises its click, as a press on it would.
	/// </summary>
	public void OnTabBtnClickEvent(int Idx, bool CallClick){
		m_ButtonGroup.OnTabBtnClickEvent(Idx);
		// onClick is invoked directly, so its listeners run even when the button is not
		// interactable; Idx is not range-checked here.
		if(CallClick)
			m_ButtonGroup.BtnColorManagerAy[Idx].BtnColorControl.onClick.Invoke();
	}

	public void SetButtonInteractable(int Idx, bool Interactable){
		m_ButtonGroup.SetButtonInteractable(Idx, Interactable);
	}

	public void SetButtonBG(int Idx, Sprite SpriteBG){
		m_ButtonGroup.SetButtonBG(Idx, SpriteBG);
	}

	public void SetButtonText(int Idx, string Text){
		m_ButtonGroup.SetButtonText(Idx, Text);
	}

	public void OnToggleIsOnEvent(int Idx){
		m_ToggleGroup.OnToggleIsOnEvent(Idx);
	}

	public void SetToggleInteractable(int Idx, bool Interactable){
		m_ToggleGroup.SetToggleInteractable(Idx, Interactable);
	}

	public void ShowToggleBG(int Idx, bool Show){
		m_ToggleGroup.ShowToggleBG(Idx, Show);
	}

	public void SetToggleIcon(int Idx, Sprite Sprite){
		m_ToggleGroup.SetToggleIcon(Idx, Sprite);
	}

	public void SetToggleText(int Idx, string Text){
		m_ToggleGroup.SetToggleText(Idx, Text);
	}
}
