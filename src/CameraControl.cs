/*
 * Drives the follow camera. A rig transform trails a target at a fixed height and distance, while
 * a child or scene main camera handles field of view, culling mask, and DOTween moves and shakes.
 * Update turns two-finger pinches into a zoom scale, and LateUpdate eases rig position and field
 * of view toward the wanted values. The joystick UI event gates both. All tweens share the one
 * mSeq field, which ClearSeq empties before a new one starts.
 */
using UnityEngine;
using DG.Tweening;
using System;
using MyIails;

public class CameraControl : MonoBehaviourEx, IWatcher<sUIEvent>
{
    public bool mAutoFollowTarget;
    public bool AutoFollowTarget {
        get { return mAutoFollowTarget; }
        set { mAutoFollowTarget = value; }
    }

    /// <summary>
    /// Multiplied by frame time to get the lerp factor; at 60 fps with a value of 5, each frame
    /// covers about 8% of the remaining gap.
    /// </summary>
    private float mDamping = 5f;
    private bool mViewChanging = false;
    private bool mCanChangeView = false;

    public bool ViewChanging {
        get {
            return mViewChanging;
        }
    }

    public bool CanChangeView {
        set {
            mCanChangeView = value;
        }
    }

    /// <summary>
    /// Target field of view in degrees; pinch zoom keeps it between 15 and 35.
    /// </summary>
    private float mCameraView = 35f;
    private float mWheelZoomSpeed = 30f;

    private float mDistance;
    private float mHeight;
    private float mLerpDeltaTime;
    private Transform mTarget;
    private Vector3 mWantedPosition;
    private Camera mMainCamera;
    private int mDefaultMask;
    public float Distance {
        set {
            mDistance = value;
        }
    }
    public float Height {
        set {
            mHeight = value;
        }
    }
    public float Damping {
        set {
            mDamping = value;
        }
    }
    public float CameraView {
        set {
            mCameraView = value;
        }
    }

    public Transform Target {
        set {
            mTarget = value;
        }
    }

    void Awake()
    {
        Init();
        // The rig's starting z and y become the follow offset, e.g. a start of (0, 10, -8) keeps
        // it at offset (0, 10, -8) from the target.
        mDistance = transform.position.z;
        mHeight = transform.position.y;
        mDefaultEuler = transform.localRotation.eulerAngles;
        Singleton<NotifyManager>.Inst.Register(this);
    }

   
    void Update()
    {
        if (mTarget == null || !AutoFollowTarget) return;
        // Stays off while the joystick screen (UI049, the field's touch screen) is not open, see OnStateChange.
        mLerpDeltaTime = 0;
        if(!mCanChangeView )return;
        mLerpDeltaTime = Time.deltaTime * mDamping;

        if (!Singleton<TeachSys>.Inst.IsTeach)
        {
            if (Input.touchCount == 2 ) {
                TouchScale();
                // TouchScale above still uses the previous frame's scale. The new scale is the
                // change in finger distance divided by 100 and negated, e.g. spreading from 300 to
                // 340 pixels gives -0.4.
                mTemp2 = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                // On the first pinch frame mViewChanging is still false, so only the starting
                // distance is recorded.
                if (mViewChanging) {
                    mCameraScale = -((mTemp2 - mTemp)/100);
                }
                mTemp = mTemp2;
                mViewChanging = true;
            }
            else
            {
                mViewChanging = false;
                mTemp = 0;
                mTemp2 = 0;
            }
        }
    }
    private float mCameraScale = 0;
    private float mTemp = 0;
    private float mTemp2 = 0;


    void LateUpdate()
    {
        if (mTarget == null || !AutoFollowTarget) return;

        mWantedPosition = mTarget.position + new Vector3(0, mHeight, mDistance);

        if (NewHandBattle.isNewHand)
        {
            // Snaps to the target itself, without the height and distance offset, and sets the
            // field of view at once.
            transform.position = mTarget.position;
            mMainCamera.fieldOfView = mCameraView;
        }
        else
        {
            // With mLerpDeltaTime at zero (view changes off), the rig and field of view hold
            // still.
            transform.position = Vector3.Lerp(transform.position, mWantedPosition, (float)mLerpDeltaTime);
            mMainCamera.fieldOfView = Mathf.Lerp(mMainCamera.fieldOfView, mCameraView, (float)mLerpDeltaTime);
        }
        
    }

    void Init()
    {
        mAutoFollowTarget = true;
        // An existing main camera is reused, and its own mask is the default one.
        if (Camera.main)
        {
            mMainCamera = Camera.main;
            mDefaultMask = mMainCamera.cullingMask;
            return;
        }

        // Without a main camera, one is built as a child of the rig and tagged MainCamera so
        // Camera.main finds it later.
        GameObject go = new GameObject("Camera");
        go.transform.SetParent(transform);
        go.tag = "MainCamera";

        mMainCamera = go.AddMissingComponent<Camera>();
        mMainCamera.clearFlags = CameraClearFlags.SolidColor;
        mMainCamera.backgroundColor = Color.black;
        mMainCamera.cullingMask = GFunction.GetLayerMask(false, new int[] { 0, 9, 12, 30 });
		mMainCamera.fieldOfView = 35f;

        go.AddMissingComponent<FlareLayer>();
        go.AddMissingComponent<AudioListener>();

        mDefaultMask = mMainCamera.cullingMask;
    }

    public void TouchScale()
    {
        // Example: a view of 35 with scale -0.4 gives 35 - 12 = 23, and the ratio for SceneSys is
        // then (23 - 15) / 20 = 0.4, where 0 is fully zoomed in and 1 fully out.
        mCameraView = Mathf.Clamp(mCameraView + mCameraScale * mWheelZoomSpeed, 15f, 35f);
        if (MonoSingleton<SceneSys>.Inst.CheckViewChange())
        {
            float ratio = (mCameraView - 15f) / 20f;
            mMainCamera.transform.localPosition = MonoSingleton<SceneSys>.Inst.CountCameraPos(ratio);
            mMainCamera.transform.localRotation = Quaternion.Euler(MonoSingleton<SceneSys>.Inst.CountCameraRot(ratio));
        }
    }
    public void SetBattleView()
    {
        mMainCamera.fieldOfView = 35f;
    }

    public void SetUltView()
    {
        mMainCamera.fieldOfView = 45f;
    }

    public void SetCameraPos(Vector3 v)
    {
        mMainCamera.transform.localPosition = v;
    }

    public void SetCameraRot(Vector3 v)
    {
        mMainCamera.transform.localRotation = Quaternion.Euler(v);
    }

    public void SetCameraNear(float near)
    {
        mMainCamera.nearClipPlane = near;
    }

    public void SetCameraFocus(Transform target, int layer, float speed = 1)
    {
        ClearSeq();

        // The target's hierarchy moves to the given layer and the camera culls everything else,
        // e.g. layer 12 gives a mask of 4096. RestDefaultMask or Reset restores the mask but not
        // the target's layer.
        GFunction.SetChildObjLayer(target.gameObject, layer);

        SetCameraLayer(layer);
        // The camera is parented to the target, placed at a fixed offset, then tweened closer over
        // 0.2 seconds scaled by speed; ResetSceneKind reparents it to the rig.
        mMainCamera.transform.SetParent(target);
        mMainCamera.transform.localPosition = new Vector3(6.3f, 6.369f, 10.778f);
        mMainCamera.transform.localEulerAngles = new Vector3(20, 211, 357);

        mSeq = DOTween.Sequence().Pause().OnKill(delegate() { mSeq = null; });
        mSeq.Append(mMainCamera.transform.DOLocalMove(new Vector3(4.15f, 4.85f, 7.2f), 0.2f * speed));
        mSeq.Play();
    }

    public void SetCameraLayer(int layer)
    {
        mMainCamera.cullingMask = (1 << layer);
    }

    public void SetCameraMove(Vector3 pos, float time)
    {
        ClearSeq();

        mSeq = DOTween.Sequence().Pause().OnKill(delegate() { mSeq = null; });
        mSeq.Append(transform.DOMove(pos, time));
        mSeq.Play();
    }

    public void SetCameraSequence(Sequence seq)
    {
        ClearSeq();

        mSeq = seq;
        mSeq.Play();
    }

    public void ResetSceneKind()
    {
        mMainCamera.transform.SetParent(transform);
        MonoSingleton<SceneSys>.Inst.SetCameraType(MonoSingleton<SceneSys>.Inst.SceneKind);
    }

    public void RestDefaultMask()
    {
        mMainCamera.cullingMask = mDefaultMask;
    }

    public void Reset()
    {
        if (mSeq != null) ClearSeq();
        // The rig moves under SceneSys and the camera back under the rig, then the scene's camera
        // setup and the default mask are restored.
        transform.SetParent(MonoSingleton<SceneSys>.Inst.transform);
        ResetSceneKind();
        RestDefaultMask();
    }

    public Camera MainCamera {
        get {
            return mMainCamera;
        }
    }
    private Sequence mSeq;
    public void CameraShake(float dur, float str, int vibrato, float rand, bool snap, Action callBack = null, bool isClear=true)
    {
        // A new sequence replaces any old one when isClear is set or nothing is running. Otherwise
        // the shake is joined to run alongside the current sequence's last tween. Each shake's
        // callBack runs when that shake completes.
        if (mSeq == null || isClear)
        {
            ClearSeq();
            mSeq = DOTween.Sequence().Pause().OnKill(delegate () { mSeq = null; });
            mSeq.Append(mMainCamera.transform.DOShakePosition(dur, str, vibrato, rand, snap).OnComplete(delegate ()
            {
                if (callBack != null) callBack();
            }));
        }
        else {
            mSeq.Pause();
            mSeq.Join(mMainCamera.transform.DOShakePosition(dur, str, vibrato, rand, snap).OnComplete(delegate ()
            {
                if (callBack != null) callBack();
            }));
        }
        mSeq.Play();
    }
    public void ClearSeq()
    {
        // Kill also fires the OnKill hook of sequences built in this class, which nulls mSeq as
        // well.
        mSeq.Pause();
        mSeq.Kill();
        mSeq = null;
    }

    public void TeleportToTarget()
    {
        if (mTarget != null)
        {
            transform.position = mTarget.position + new Vector3(0, mHeight, mDistance);

        }
    }


    public void OnStateChange(sUIEvent state) {
        if (state.UID == (int)EUINum.UI049_Joystick) {
            // Follow and zoom are enabled only while the joystick screen is open, and other UIs leave it as is.
            mCanChangeView = state.Action == EUIAct.OpenUI;
        }
    }

    Vector3 mDefaultEuler;
    public void ResetControl()
    {
        if (mTarget != null)
        {
            transform.position = mTarget.position + new Vector3(0, mHeight, mDistance);
        }

        transform.rotation = Quaternion.Euler(mDefaultEuler);

        AutoFollowTarget = true;
    }
}
