/*
 * Drives a test character with an on-screen virtual joystick. A mouse press starts a drag;
 * dragging past a threshold shows the joystick images and moves the character relative to the
 * camera through a CharacterController added at Start; releasing the button stops it. Update reads
 * the mouse each frame and then redraws the joystick through UpdateUI. UpdateOnClick holds a
 * tap-to-move and NPC-interaction path built on raycasts and the PlayerManager singleton. Start
 * also moves terrain colliders onto layer 30.
 */
#define DEBUG_LEVEL_WARN
#define DEBUG_LEVEL_ERROR
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 模型測試
/// </summary>
public class TestModelControl : MonoBehaviour
{
    private const float mBroadcastFrequency = 0.2f;

    public CameraControl mCameraControl;

    public Image mJoystickBG;
    public Image mJoystick;

    /// <summary>
    /// Static, so every instance shares it. It becomes true only once a drag has passed the minimum
    /// movement.
    /// </summary>
    public static bool mDragStart;
    private bool mTouch1Pressed;

    private CharacterController characterController;
    private Animator animator;

    /// <summary>
    /// Maximum knob distance from the joystick base, scaled from a 1024-pixel-wide reference, so on
    /// a 2048-wide screen it is 140 pixels. Screen.width is read once, when the component is
    /// created.
    /// </summary>
    public readonly float mDragMagnitude = 70.0f * (Screen.width / 1024.0f);
    /// <summary>
    /// Margin that keeps the joystick base away from the screen edges, scaled the same way (160
    /// pixels at a width of 2048).
    /// </summary>
    public readonly float mScreenClamp = 80.0f * (Screen.width / 1024.0f);
    /// <summary>
    /// Screen centre. Subtracting it turns screen coordinates into local positions for the joystick
    /// images.
    /// </summary>
    private Vector2 mDragOffset = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
    private Vector2 mDragStartPosition = Vector2.zero,
        mDragCurrentPos = Vector2.zero;

    /// <summary>
    /// Minimum drag in pixels before movement starts, compared as a squared distance.
    /// </summary>
    float minTouchMoveValue = 30;
    public float currentSpeed = 8;
    public float rotateAcceleration = 20;
    public Vector3 currentDirection = Vector3.zero;

    void Start()
    {
        mCameraControl.Target = this.transform;

        mJoystickBG = GameObject.Find("UI").FindChildGameObjectByName("I01").GetComponent<Image>();
        mJoystick = GameObject.Find("UI").FindChildGameObjectByName("I02").GetComponent<Image>();

        animator = this.gameObject.GetComponentInChildren<Animator>();
        // The controller is added here and sized 2.8 tall, with its centre 1.45 above the pivot.
        characterController = this.gameObject.AddComponent<CharacterController>();
        characterController.center = new Vector3(0, 1.45f, 0);
        characterController.radius = 0.5f;
        characterController.height = 2.8f;

        mTouch1Pressed = false;
        mDragStart = false;
        UpdateUI();
        
        SetTerrainLayer();
    }

    void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {
            // Presses over UI elements don't start a drag.
            if (EventSystem.current.IsPointerOverGameObject())
                return;
            if (!mTouch1Pressed)
            {
                OnDragStart(Input.mousePosition);
            }
        }
        else if (Input.GetMouseButton(0))
        {
            if (mTouch1Pressed)
            {
                mCameraControl.CanChangeView = true;
                OnDrag(Input.mousePosition);
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnDragEnd();
        }
        UpdateUI();
    }

    void UpdateUI()
    {
        // The joystick images stay hidden until the drag has passed the threshold.
        this.mJoystickBG.gameObject.SetActive(mDragStart);
        this.mJoystick.gameObject.SetActive(mDragStart);
        if (!mDragStart)
            return;
        mJoystickBG.transform.localPosition = mDragStartPosition - mDragOffset;
        // The knob sits at the drag offset clamped to mDragMagnitude, so it never leaves the
        // base's radius.
        mJoystick.transform.localPosition = mDragStartPosition - mDragOffset + Vector2.ClampMagnitude(mDragCurrentPos - mDragStartPosition, mDragMagnitude);
    }

    void SetTerrainLayer()
    {
        // Only BoxColliders under the Map object are checked, and other collider types keep their
        // layer.
        var colliders = GameObject.Find("Map").transform.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].CompareTag("Terrain"))
            {
                colliders[i].gameObject.layer = 30;
            }
        }
    }

    void UpdateOnClick()
    {
        if (Input.touchCount > 0)
        {
            // Layer 5 is Unity's built-in UI layer, so touches are ignored while a UI object is
            // selected.
            if (EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.layer == 5)
            {
                return;
            }

            if (Singleton<TSM_EventManager>.Inst.InEvent)
                return;

            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
                    // Hits are sorted nearest first, so the closest solid collider decides the
                    // destination.
                    RaycastHit[] Hits = Physics.RaycastAll(ray).OrderBy(h => h.distance).ToArray();
                    for (int j = 0; j < Hits.Length; j++)
                    {
                        if (Hits[j].collider.isTrigger == false)
                        {
                            MonoSingleton<PlayerManager>.Inst.Self.Move((float)Hits[j].point.x, (float)Hits[j].point.z, false, false);
                            break;
                        }
                    }
                }
            }

        }
        if (Input.GetMouseButtonDown(0) && !MonoSingleton<BattleSys>.Inst.IsInBattle)
        {
            if (EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.layer == 5)
            {
                return;
            }

            bool toTerrain = false;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit[] Hits = Physics.RaycastAll(ray).OrderBy(h => h.distance).ToArray();

            for (int i = 0; i < Hits.Length; i++)
            {

                if (!Singleton<TSM_EventManager>.Inst.InEvent && Hits[i].collider.CompareTag("TR_NPC"))
                {

                    // An NPC within 3 units fires its ColliderEventTrigger. A farther NPC sets a
                    // move target at the hit point, and toTerrain stops later terrain hits from
                    // overriding that target.
                    if (Vector3.Distance(Hits[i].collider.gameObject.transform.position, MonoSingleton<PlayerManager>.Inst.Self.Position) <= 3f)
                    {
                        ColliderEventTrigger cet = Hits[i].collider.gameObject.GetComponent<ColliderEventTrigger>();
                        if (cet != null)
                        {
                            cet.OnEvent(MonoSingleton<PlayerManager>.Inst.Self.gameObject);
                        }
                    }
                    else if (!toTerrain)
                    {
                        MonoSingleton<PlayerManager>.Inst.Self.Move((float)Hits[i].point.x, (float)Hits[i].point.z, false, false);
                        toTerrain = true;
                        continue;
                    }
                }
                // The nearest solid Terrain hit moves the player, unless an NPC hit has already
                // set the target.
                if (Hits[i].collider.isTrigger == false && Hits[i].collider.CompareTag("Terrain") && !toTerrain)
                {
                    MonoSingleton<PlayerManager>.Inst.Self.Move((float)Hits[i].point.x, (float)Hits[i].point.z, false, false);
                    toTerrain = true;
                }

            }

        }



    }



    private void DragMove(float vertical, float horizontal)
    {
        if (vertical == 0 && horizontal == 0)
        {
            return;
        }

        // Camera forward is flattened onto the ground plane, so tilting the camera down doesn't
        // slow movement.
        Vector3 forward = Camera.main.transform.TransformDirection(Vector3.forward);
        forward.y = 0;
        forward = forward.normalized;

        // Rotates forward 90 degrees clockwise about Y; for example, forward (0,0,1) gives right
        // (1,0,0).
        Vector3 right = new Vector3(forward.z, 0, -forward.x);

        Vector3 targetDirection = horizontal * right + vertical * forward;

        // Normalizing makes the speed independent of how far the joystick is pulled.
        currentDirection = targetDirection.normalized;

        // Snaps the position to the floor before moving, using the controller radius.
        this.transform.position = GFunction.GetFloorPosition(this.transform.position, characterController.radius);
        characterController.Move(currentDirection * currentSpeed * Time.deltaTime);

        // Turns toward the movement direction gradually, by rotateAcceleration times the frame
        // time.
        this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.LookRotation(currentDirection), rotateAcceleration * Time.deltaTime);
    }

    public void OnDragStart(Vector2 touchPosition)
    {
        mTouch1Pressed = true;
        mDragStartPosition = touchPosition;
        // Movement and the joystick wait for OnDrag to pass the threshold, but the run animation
        // starts at once.
        mDragStart = false;
        this.animator.SetFloat("Speed", 8.0f);
    }

    public void OnDrag(Vector2 touchPosition)
    {
        mDragCurrentPos = touchPosition;

        if (mDragCurrentPos == mDragStartPosition)
            return;

        var diff = mDragCurrentPos - mDragStartPosition;
        // Before the drag has started, offsets shorter than minTouchMoveValue are ignored; for
        // example, (20,10) has a squared length of 500, which is below 900.
        if (mDragStart == false && diff.sqrMagnitude < minTouchMoveValue * minTouchMoveValue)
        {
            return;
        }

        // Pulls the base along so it is never farther than mDragMagnitude from the cursor, which
        // lets the joystick follow a long drag.
        mDragStartPosition = mDragCurrentPos + Vector2.ClampMagnitude(mDragStartPosition - mDragCurrentPos, mDragMagnitude);

        // Then keeps the base at least mScreenClamp away from each screen edge.
        mDragStartPosition.x = Mathf.Clamp(mDragStartPosition.x, mScreenClamp, Screen.width - mScreenClamp);
        mDragStartPosition.y = Mathf.Clamp(mDragStartPosition.y, mScreenClamp, Screen.height - mScreenClamp);

        // diff was taken before the base moved, so this frame's full offset sets the direction.
        // Screen y drives forward movement and screen x drives sideways movement.
        DragMove(diff.y, diff.x);
        mDragStart = true;
    }

    public void OnDragEnd()
    {
        mTouch1Pressed = false;
        mDragStart = false;
        this.animator.SetFloat("Speed", 0);
    }
}
