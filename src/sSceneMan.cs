using System;

/// <summary>
/// Another player in the scene as the server lists them: who, title and guild, where they stand
/// and how their warriors look (the first one is the one shown walking).
/// </summary>
public struct sSceneMan
{
	public uint ManID;
	public string Name;
	public ushort TitleID;
	public ushort GuildID;
	public byte GuildKind;
	public string GuildName;
	public float X;
	public float Z;
	public sWarriorAppearanceData[] WarriorAppearance;
}
