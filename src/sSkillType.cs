using System;
using MyIails;

/// <summary>
/// One record of the SkillType table, fields in the order StructReader.ReadsSkillType reads them.
/// </summary>
public struct sSkillType
{
	public ushort ID;
	public uint Name;
	public uint Info;
	public uint MaxInfo;
	public uint RangeInfo;
	public byte Rank;
	public byte Kind;
	public byte DamageType;
	public byte UseType;
	public byte TargetType;
	public byte Target;
	public byte Range;
	public byte Order;
	public byte UniteRate;
	public byte HitRate;
	public ushort SpExpend;
	public byte CountDown;
	public ushort AniID;
	public byte Place;
	public byte MoveKind;
	public sSkillLight[] SkillLights;
	public byte CamEffect;
	public byte CameMove;
	public ushort Icon;
	public uint[] Source;
	public ushort EffectID;
	public byte InheritRate;
	public ushort CheckNo;

	/// <summary>Hits of a skill that moves its target (MoveKind set) knock it flying.</summary>
	public bool HitFly { get { return MoveKind != 0; } }
	/// <summary>A skill without a hit light plays no hit reaction.</summary>
	public bool HitNull { get { return SkillLights == null || SkillLights[0].ID == 0; } }
	/// <summary>Skills that strike the other side (attack and control use) can be guarded against.</summary>
	public bool CanGuard { get { return UseType == (byte)ESKillUseType.Attack || UseType == (byte)ESKillUseType.Control; } }
	/// <summary>The same striking skills may draw a counter-attack from their target.</summary>
	public bool CanAtkBack { get { return CanGuard; } }
	/// <summary>A skill with no use type has no part in battle.</summary>
	public bool NotBattle { get { return UseType == (byte)ESKillUseType.None; } }
}
