using System;
using MyIails;

/// <summary>
/// How a role looks and stands in the world: the model (showID) and animator it loads, its size,
/// speed and layer, and the name, title and guild shown above it. Made from an NPC's basic data,
/// a warrior's data at an evolution, or a model's appearance data.
/// </summary>
public class Appearance
{
	public uint Id;
	public ushort npcId;
	public ushort showID;
	public ushort animatorID;
	public EGender gender;
	public ECareer career;
	public EWeapon weapon;
	public byte force;
	public ushort level;
	public byte enhanceLevel;
	public byte equipLv;
	public string name = string.Empty;
	public ushort titleID;
	public ushort guildID;
	public byte guildKind;
	public string guildName = string.Empty;
	public float height = 1f;
	public float radius = 0.5f;
	public float scale = 1f;
	public float moveSpeed;
	public int layer;
	public sModelEffect modelEffect;
	public ushort voiceId;
	public ushort slayVoiceId;

	public Appearance()
	{
	}

	/// <summary>
	/// An NPC: its model, animator group, size (height and radius in thousandths, scale in
	/// hundredths), walk speed, effect and name.
	/// </summary>
	public Appearance(uint id, sNpcBasic npc)
	{
		Id = id;
		npcId = npc.NpcID;
		showID = npc.ModelAppear;
		animatorID = npc.ActGroup;
		height = npc.Height * 0.001f;
		radius = npc.Radius * 0.001f;
		scale = npc.ModelSize == 0 ? 1f : npc.ModelSize * 0.01f;
		moveSpeed = npc.WalkSpeed;
		modelEffect.ID = npc.EffectID;
		modelEffect.Bone = (EModelBone)npc.EffectPos;
		name = GText.Get(npc.NpcNameNo);
		titleID = (ushort)npc.NpcTitle;
		SetModel(Singleton<GData>.Inst.GetSimpleAppearanceData(showID));
	}

	/// <summary>
	/// A warrior at an evolution stage (0 for the first): the model of that stage.
	/// </summary>
	public Appearance(uint id, sWarriorType war, int evoLv = 0)
	{
		Id = id;
		int stage = war.EvoModule == null ? 0 : Math.Max(0, Math.Min(evoLv, war.EvoModule.Length - 1));
		showID = war.EvoModule == null ? (ushort)0 : war.EvoModule[stage];
		animatorID = war.Skeleton;
		gender = (EGender)war.Sex;
		name = GText.Get(war.Name);
		modelEffect.ID = war.EvoEffect;
		SetModel(Singleton<GData>.Inst.GetSimpleAppearanceData(showID));
	}

	/// <summary>
	/// A stand-in body of a gender and career, with no model data of its own.
	/// </summary>
	public Appearance(uint id, EGender gender, ECareer career)
	{
		Id = id;
		this.gender = gender;
		this.career = career;
	}

	/// <summary>
	/// A model of the appearance table played with an animator.
	/// </summary>
	public Appearance(uint id, ushort animatorID, sSimpleAppearanceData data)
	{
		Id = id;
		this.animatorID = animatorID;
		showID = data.ID;
		SetModel(data);
	}

	private void SetModel(sSimpleAppearanceData data)
	{
		if (data.ID == 0)
			return;
		gender = data.gender;
		weapon = data.weaponKind;
		voiceId = data.VoiceId;
		slayVoiceId = data.SlayVoiceId;
	}

	/// <summary>
	/// Whether both show the same model with the same animator and weapon.
	/// </summary>
	public bool isSameModel(Appearance other)
	{
		return other != null && other.showID == showID && other.animatorID == animatorID && other.weapon == weapon && other.gender == gender;
	}

	public void Clone(Appearance other)
	{
		if (other == null)
			return;
		Id = other.Id;
		npcId = other.npcId;
		showID = other.showID;
		animatorID = other.animatorID;
		gender = other.gender;
		career = other.career;
		weapon = other.weapon;
		force = other.force;
		level = other.level;
		enhanceLevel = other.enhanceLevel;
		equipLv = other.equipLv;
		name = other.name;
		titleID = other.titleID;
		guildID = other.guildID;
		guildKind = other.guildKind;
		guildName = other.guildName;
		height = other.height;
		radius = other.radius;
		scale = other.scale;
		moveSpeed = other.moveSpeed;
		layer = other.layer;
		modelEffect = other.modelEffect;
		voiceId = other.voiceId;
		slayVoiceId = other.slayVoiceId;
	}

	public void Clear()
	{
		Clone(new Appearance());
	}
}
