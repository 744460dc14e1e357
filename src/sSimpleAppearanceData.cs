using System;
using MyIails;

/// <summary>
/// One record of the SimpleAppearanceData table, fields in the order StructReader.ReadsSimpleAppearanceData reads them.
/// </summary>
public struct sSimpleAppearanceData
{
	public ushort ID;
	public EModelCombine NPCKind;
	public EGender gender;
	public ushort bodyId;
	public byte bodyMaterial;
	public byte hairId;
	public byte hairMaterial;
	public byte faceId;
	public byte faceMaterial;
	public EWeapon weaponKind;
	public ushort weaponId;
	public ushort weaponMaterial;
	public ushort HeadIcon;
	public ushort VoiceId;
	public ushort SlayVoiceId;
	public byte WeaponRange;
	public byte BodyPatch;
}
