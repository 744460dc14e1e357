using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// One row of the local map's NPC list (UI041): the NPC's icon and name, filled by index from the
/// map's current town or outskirts list; a click walks to that NPC.
/// </summary>
public class VendorListUnit : UIBehaviour, IUnitSetup
{
	[SerializeField]
	private Image mIcon;
	[SerializeField]
	private Text mName;
	[SerializeField]
	private Button mButton;

	private LocalMapComponent mNpc;

	public GameObject Unit { get { return gameObject; } }

	protected override void Awake()
	{
		mButton.onClick.AddListener(OnClick);
	}

	public void UpdateUnit(int count)
	{
		mNpc = GetComponentInParent<UI041_WordMap>().GetLocalMapComponent(count);
		if (mNpc == null)
			return;
		mIcon.sprite = mNpc.IconSprite;
		mIcon.color = mNpc.SpriteColor;
		mName.text = mNpc.Name;
	}

	private void OnClick()
	{
		if (mNpc != null)
			GetComponentInParent<UI041_WordMap>().OnClickVendorList(mNpc.Npckind, mNpc.index, mNpc.Pos);
	}
}
