/*
 * Keeps a fixed array of 11 display slots, each with its own UI-layer character model that is
 * built lazily and then parented under a caller-supplied transform. ShowModel_Complete is the main
 * entry: it starts the ShowModel coroutine, waits for the slot to finish building, then applies
 * visibility, outline and the caller's callback. A request that arrives while a slot is still
 * building is parked in that slot's RdChangeInfo and replayed once the current build ends. All the
 * other static methods look a slot up through Singleton and act only when the index is in range,
 * and most also need the slot to be showing.
 */
using System.Collections;
using UnityEngine;

public class RenderTextureManager : MonoBehaviourEx
{
	/// <summary>
	/// Created on first access to Singleton; every static method goes through that property, so the
	/// arrays are always filled before any slot is touched.
	/// </summary>
	private static RenderTextureManager	s_RdTexMgr = null;

	/// <summary>
	/// Parallel arrays indexed by slot: ShowInfoAy holds the model state and ChangeInfoAy holds the
	/// pending request for the same index.
	/// </summary>
	private RdTexInfo[]		ShowInfoAy = new RdTexInfo[UseNum];
	private RdChangeInfo[]	ChangeInfoAy = new RdChangeInfo[UseNum];

	private static int		UseNum = 11;

	/// <summary>
	/// Display slots of the screens that name them: the six speakers of a talk (Talk is the first),
	/// then the stage model of the chapter level page.
	/// </summary>
	public enum EMode
	{
		Talk_0 = 0,
		Talk_1 = 1,
		Talk_2 = 2,
		Talk_3 = 3,
		Talk_4 = 4,
		Talk_5 = 5,
		StageInfo = 6,
		Talk = Talk_0,
	}

	public static RenderTextureManager Singleton
	{
		get 
		{
			// On first use this adds the manager through ResourceManagement.ManagerObject and
			// fills every slot, so elements of both arrays are non-null from then on.
			if (s_RdTexMgr == null)
			{
				s_RdTexMgr = ResourceManagement.ManagerObject.AddManager<RenderTextureManager>();

				for (int i=0; i<s_RdTexMgr.ShowInfoAy.Length; ++i)
				{
					s_RdTexMgr.ShowInfoAy[i] = new RdTexInfo();
					s_RdTexMgr.ChangeInfoAy[i] = new RdChangeInfo();
				}
			}

			return s_RdTexMgr; 
		}
	}
	
	/// <summary>
	/// 展示人物模型
	/// </summary>
	/// <param name="showTransform">父节点</param>
	/// <param name="showAppearance">模型buff</param>
	/// <param name="idx">展示窗口Index</param>
	/// <returns></returns>
	private static IEnumerator ShowModel(int idx, Transform showTransform ,Appearance showAppearance, bool invisible = false)
	{
		// A null target, a null appearance or an out-of-range index ends the coroutine with no
		// change to the slot.
		if (showTransform == null || showAppearance == null || !GFunction.CheckAyIdx(Singleton.ShowInfoAy, idx))
			yield break;

		RdTexInfo info = Singleton.ShowInfoAy[idx];
		
		// IsReady creates the slot's model object on its first call and then returns true every
		// time.
		if (info.IsReady(idx))
		{
			info.IsRun = true;
			info.IsHide = false;
			
			// A build is already running for this slot, so only the newest request is stored; a
			// later call overwrites an earlier one that was still waiting.
			if (info.IsCombine)
			{
				Singleton.ChangeInfoAy[idx].ReSet(showTransform, showAppearance);
				yield break;
			}
			
			// The model is deactivated and marked as combining before the frame yield, so a second
			// ShowModel for this slot in that time is queued instead of starting a second build.
			info.UIModel.SetActive(false);
			info.IsCombine = true;
			yield return null;
			
			// The body is rebuilt only when there is no current appearance or isSameModel says it
			// differs. Otherwise the existing model is reused and only re-parented.
			if (info.Model.Appear == null || !info.Model.Appear.isSameModel(showAppearance))
			{
				yield return CoroutineMgr.StartCoroutineEx(info.Model.UpdateBody(info.Model.transform, showAppearance, false, false, !invisible)).coroutine;
			}

			// IsShow becomes true before SetShader runs, so the colour and outline setters work
			// from here on even when no renderer was found and _material stays null.
			info.IsShow = true;
			info.IsCombine = false;
			info.Parent = showTransform;
			info.SetParent(showTransform);
			if (!info.SetShader())
			{
				D.error(string.Format("RenderTexture Error: {0}", showTransform.name));
			}

			// IsRun is cleared before the queued request runs, so ShowModel_Complete's wait can
			// end for this build even though a replacement is about to start.
			info.IsRun = false;
			
			if (Singleton.ChangeInfoAy[idx] != null && Singleton.ChangeInfoAy[idx].isChange)
			{
				Singleton.ChangeInfoAy[idx].Change(idx);
			}
		}
	}

	
	public static IEnumerator ShowModel_Complete(int idx, Transform showTransform ,Appearance showAppearance, 
												System.Action<int, GameObject> EndFunc = null, bool isVisible = true)
	{
		// Layer 5 is Unity's default UI layer, and it matches the layer given to each slot's model
		// object in Init.
		showAppearance.layer = 5;
		// Started without being awaited; the wait below polls the slot's flags, because ShowModel
		// itself can return early when it queues a request.
		CoroutineMgr.StartCoroutineEx(ShowModel(idx, showTransform, showAppearance, true));
		yield return CoroutineUtil.WaitBool(() => 
		{
			if (Singleton.ShowInfoAy[idx].IsRun == false || Singleton.ShowInfoAy[idx].Model.isUpdateBodyEnd)
			{
				// The model is shown only if the caller wants it visible, the body update has
				// finished, and no HideModel call came in while it was loading.
				Singleton.ShowInfoAy[idx].UIModel.SetActive(isVisible && Singleton.ShowInfoAy[idx].Model.isUpdateBodyEnd && !Singleton.ShowInfoAy[idx].IsHide);
				return true;
			}
			return false;
		});
		// Black sets the thin black outline, which resets any selection highlight left by an
		// earlier use of the slot.
		SetModelChoose(idx, Color.black);
		if (EndFunc != null)
		{
			EndFunc(idx, Singleton.ShowInfoAy[idx].UIModel);
		}
		
		// IsShow is still false when ShowModel returned without building, for example when the
		// request was queued, so the slot is parked and deactivated.
		if (!Singleton.ShowInfoAy[idx].IsShow)
			Singleton.ShowInfoAy[idx].Hide();
	}

	public static void SetPosition(int idx, Vector3 position)
	{
		if (!GFunction.CheckAyIdx(Singleton.ShowInfoAy, idx) || !Singleton.ShowInfoAy[idx].IsShow)
			return;

		Singleton.ShowInfoAy[idx].UIModel.transform.localPosition = position;
	}
	
	/// <summary>
	/// 设置ui模型显示角度
	/// </summary>
	/// <param name="idx"></param>
	/// <param name="eulerangles"></param>
	public static void SetEulerAngles(int idx, Vector3 eulerangles)
	{
		if (!GFunction.CheckAyIdx(Singleton.ShowInfoAy, idx) || !Singleton.ShowInfoAy[idx].IsShow)
			return;
		
		Singleton.ShowInfoAy[idx].UIModel.transform.localEulerAngles = eulerangles;
	}
	
	/// <summary>
	/// 设置被选中时的模型颜色，如果不需要选中效果，可传入黑色（Color.black）
	/// </summary>
	/// <param name="idx"></param>
	/// <param name="color"></param>
	public static void SetModelChoose(int idx, Color color)
	{
		if (!GFunction.CheckAyIdx<RdTexInfo>(Singleton.ShowInfoAy, idx) || !Singleton.ShowInfoAy[idx].IsShow)
			return;
		
		Singleton.ShowInfoAy[idx].SetChoose(color);
	}
	
	/// <summary>
	/// 设置模型原本颜色
	/// </summary>
	/// <param name="idx"></param>
	/// <param name="color"></param>
	public static void SetModelColor(int idx, Color color)
	{
		if (!GFunction.CheckAyIdx<RdTexInfo>(Singleton.ShowInfoAy, idx) || !Singleton.ShowInfoAy[idx].IsShow)
			return;

		Singleton.ShowInfoAy[idx].SetBaseColor(color);
	}

	/// <summary>
	/// 播放动作
	/// </summary>
	/// <param name="idx"></param>
	/// <param name="type"></param>
	public static void PlayAni(int idx, EPlayAniType type)
	{
		if (!GFunction.CheckAyIdx<RdTexInfo>(Singleton.ShowInfoAy, idx) || !Singleton.ShowInfoAy[idx].IsShow)
			return;
		
		Singleton.ShowInfoAy[idx].Model.PlayAnimator(type);
	}
	
	/// <summary>
	/// 交换ui模型位置 前提 第一个模型已经展示了 第二个模型可以没有展示
	/// </summary>
	/// <param name="pos1"></param>
	/// <param name="pos2"></param>
	public static void SetInfoPos(int pos1, int pos2)
	{
		// Only pos1 must be showing. The entries are swapped and only the object moved into pos2
		// is renamed, so the object moved into pos1 keeps its previous name.
		if (!GFunction.CheckAyIdx<RdTexInfo>(Singleton.ShowInfoAy, pos1) || !Singleton.ShowInfoAy[pos1].IsShow)
			return;

		if (pos1 == pos2)
			return;

		RdTexInfo temp = Singleton.ShowInfoAy[pos2];
		Singleton.ShowInfoAy[pos2] = Singleton.ShowInfoAy[pos1];
		Singleton.ShowInfoAy[pos2].ResetName("UIModel_" + pos2);
		Singleton.ShowInfoAy[pos1] = temp;
	}
	
	/// <summary>
	/// 交换ui模型位置 前提 2个模型都已经展示了
	/// </summary>
	/// <param name="pos1"></param>
	/// <param name="pos2"></param>
	public static void ChangeInfoPos(int pos1, int pos2)
	{
		// Both slots must be showing. After the swap, each object is renamed after its new index,
		// so names keep following array positions.
		if (!GFunction.CheckAyIdx<RdTexInfo>(Singleton.ShowInfoAy, pos1) || !Singleton.ShowInfoAy[pos1].IsShow)
			return;

		if (!GFunction.CheckAyIdx<RdTexInfo>(Singleton.ShowInfoAy, pos2) || !Singleton.ShowInfoAy[pos2].IsShow)
			return;
		
		RdTexInfo temp = Singleton.ShowInfoAy[pos2];
		Singleton.ShowInfoAy[pos2] = Singleton.ShowInfoAy[pos1];
		Singleton.ShowInfoAy[pos2].ResetName("UIModel_" + pos2);
		Singleton.ShowInfoAy[pos1] = temp;
		Singleton.ShowInfoAy[pos1].ResetName("UIModel_" + pos1);
	}
	
	public static void AppearModel(int idx)
	{
		if (!GFunction.CheckAyIdx<RdTexInfo>(Singleton.ShowInfoAy, idx))
			return;
		
		Singleton.ShowInfoAy[idx].Appear();
	}

	public static void HideModel(int idx)
	{
		if (!GFunction.CheckAyIdx<RdTexInfo>(Singleton.ShowInfoAy, idx))
			return;
		
		Singleton.ShowInfoAy[idx].Hide();
	}
	
	/// <summary>
	/// Hide parks each model under the manager and deactivates it, but keeps IsShow and the cached
	/// material, so AppearModel can bring it back under its stored parent.
	/// </summary>
	public static void HideAll()
	{
		for (int i=0; i<Singleton.ShowInfoAy.Length; ++i)
		{
			HideModel(i);
		}
	}
	
	/// <summary>
	/// 清除记录，但是不隐藏
	/// </summary>
	public static void ClearAll()
	{
		// Resets every slot's flags and pending request. The model objects and their components
		// are kept for reuse, so the next ShowModel can skip the rebuild when isSameModel reports
		// the same model.
		for (int i=0; i<UseNum; ++i)
		{
			if (Singleton.ChangeInfoAy[i] != null)
			{
				Singleton.ChangeInfoAy[i].Clear();
			}
			if (Singleton.ShowInfoAy[i] != null)
			{
				Singleton.ShowInfoAy[i].Clear();
			}
		}
	}

	/// <summary>
	/// 当 当前index对象不为空， 并且正在播放协成时候，  把播放信息赋予  修改信息里面   等待当前切换成功，结束后自动切换
	/// </summary>
	private class RdChangeInfo
	{
		/// <summary>
		/// Set only by ReSet and cleared by Clear or Change. ShowModel checks it after each build
		/// to decide whether to replay the stored request.
		/// </summary>
		public bool isChange;

		private			Transform	tempTransform;
		private			Appearance	tempAppearance;
		
		public RdChangeInfo()
		{
			isChange = false;
			tempTransform = null;
			tempAppearance = null;
		}
		
		public void ReSet(Transform showTransform, Appearance showAppearance)
		{
			isChange = true;
			tempTransform = showTransform;
			tempAppearance = showAppearance;
		}

		public void Clear()
		{
			isChange = false;
			tempTransform = null;
			tempAppearance = null;
		}
		
		/// <summary>
		/// Replays the stored request as a new ShowModel coroutine, then clears the record straight
		/// away so the same request cannot run twice.
		/// </summary>
		public void Change(int idx)
		{
			CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel(idx, tempTransform, tempAppearance));
			Clear();
		}
	}

	/// <summary>
	/// RdTexInfo:    index 对应的对象UI信息
	/// IsRun : 当前是否在播放加载模型的协程
	/// IsShow ： 当前是否有模型展示在面板上
	/// modelController：renderTexture人物模型控制器
	/// </summary>
	private class RdTexInfo
	{
		private bool					isRun;
		private bool					isShow;
		private bool					isCombine;
		/// <summary>
		/// Once true it stays true for the life of the slot; Clear does not reset it, so Init does
		/// not run again.
		/// </summary>
		private bool					isReady;

		private Transform				_parent;
		private bool					isHide;

		private GameObject				_uimodel;
		private Material				_material;
		private RoleController			_role;

		public RdTexInfo()
		{
		}

		public bool IsRun
		{
			get {return isRun;}
			set {isRun = value;}
		}


		public bool IsShow
		{
			get {return isShow;}
			set {isShow = value;}
		}


		public bool IsCombine
		{
			get {return isCombine;}
			set {isCombine = value;}
		}


		public bool IsReady(int idx)
		{
			if (!isReady) Init(idx);
			return isReady = true;
		}


		public Transform Parent
		{
			get {return _parent;}
			set {_parent = value;}
		}


		public bool IsHide
		{
			get { return isHide;}
			set { isHide = value;}
		}

		public GameObject UIModel 
		{ 
			get {return _uimodel;} 
		}

		/// <summary>
		/// The object is created only when it is missing or already destroyed; it starts on layer 5
		/// and parked under the manager.
		/// </summary>
		private void Init(int idx)
		{
			if (!_uimodel)
			{
				_uimodel = new GameObject("UIModel_" + idx);
				_uimodel.layer = 5;

				SetParent(RenderTextureManager.Singleton.transform);
			}
		}


		/// <summary>
		/// On first access this adds a RoleController and a ModelController to the model object. It
		/// expects Init to have run already, because _uimodel is used directly.
		/// </summary>
		public ModelController	Model 
		{ 
			get 
			{
				if (_role != null)
				{
					return _role.modelController;
				}
				_role = _uimodel.AddMissingComponent<RoleController>();
				_role.modelController = _uimodel.AddMissingComponent<ModelController>();
				_role.showApproach = true;
				return _role.modelController;
			}
			
		}
		
		public void ResetName(string name) 
		{ 
			_uimodel.name = name;
		}

		public bool SetShader()
		{
			if (Model.renderer == null)
			{
				return false;
			}

			// This caches the renderer's own material instance, so colour and outline changes stay
			// on this model only.
			_material = Model.renderer.material;
			return true;
		}

		public void SetBaseColor(Color color)
		{
			if (!isShow || _material == null)
				return;

			_material.SetColor("_Color", color);
		}


		public void SetChoose(Color color)
		{
			if (!isShow || _material == null)
				return;

			// Black gives an outline width of 1 in black, and any other colour gives width 4 in
			// that colour. For example, Color.red produces a 4-wide red outline.
			if(color == Color.black)
			{
				_material.SetFloat("_Outline", 1f);
				_material.SetColor("_OutlineColor", Color.black);
			}
			else
			{
				_material.SetFloat("_Outline", 4f);
				_material.SetColor("_OutlineColor", color);
			}
		}
        /// <summary>
        /// Clears the hidden flag and reactivates the model under the stored parent; it does
        /// nothing to the object when the model was never created.
        /// </summary>
        public void Appear()
        {
            isHide = false;
            if (_uimodel)
            {
                _uimodel.SetActive(true);
                SetParent(_parent);
            }
        }

        /// <summary>
        /// Slows the animator to half speed, resets its idle float if it is initialized, and tints
        /// the material with GColor.Game_Color_92. It then parks and deactivates the object while
        /// keeping the slot's other state.
        /// </summary>
        public void Hide()
		{
			isHide = true;

			if (_uimodel)
			{
                Animator _ani;
                _ani = _uimodel.gameObject.GetComponentInChildren<Animator>();
                if (_ani != null)
                {
                    _ani.speed = 0.5f;
                    if (_ani.isInitialized == true)
                    {
                        _ani.SetFloat(GConst.Animator_Float_IdleStatus, 0);
                    }
                }

				if(_material != null)
				{
					_material.SetColor("_Color", GColor.Game_Color_92);
				}

				SetParent(RenderTextureManager.Singleton.transform);

				_uimodel.SetActive(false);
			}
        }

		/// <summary>
		/// After re-parenting, TransformUtil.ReSetLocalAll is applied to the model's transform;
		/// nothing happens if the model was never created.
		/// </summary>
		public void SetParent(Transform parent)
		{
			if(_uimodel)
			{
				_uimodel.transform.SetParent(parent);
				TransformUtil.ReSetLocalAll(_uimodel.transform);
			}
		}

		/// <summary>
		/// Unlike Hide, this resets the animator speed to 1 and drops the stored parent, so a later
		/// Appear would attach the model to a null parent.
		/// </summary>
		public void Clear()
		{
			isShow = false;
			isHide = false;
			isCombine = false;
			_parent = null;

			if (_uimodel)
			{
				_uimodel.transform.SetParent(RenderTextureManager.Singleton.transform);
				_uimodel.gameObject.SetActive(false);
				Animator _ani;
				_ani = _uimodel.gameObject.GetComponentInChildren<Animator>();

                if (_material != null)
                {
                    _material.SetColor("_Color", GColor.Game_Color_92);
                }

				if (_ani != null)
				{
					_ani.speed = 1;
					if (_ani.isInitialized == true)
					{
						_ani.SetFloat(GConst.Animator_Float_IdleStatus, 0);
					}
				}
			}

			// DoClear is only called when the slot has been initialized and a RoleController was
			// already added through Model.
			if(isReady && _role)
			{
				_role.DoClear();
			}
		}
	}
}
