using Client;
using UnityEngine;

/// <summary>
/// This holds all the details about a particular hero for a user
/// </summary>
public struct HeroData
{
	public short ID;
	
	public short Level;
	public short RunesLevel;  // level of the runes for the hero
	public byte[] EquipmentLevels;
	public int experience;
	public int experienceStartLevel;
	public int experienceEndLevel;
}

public struct ActiveRuneData
{
    public short HeroID;
    public RuneData[] Runes;
}

public struct RuneData
{
    public short RuneID;
}

public struct RuneSetData
{
	public short RuneSetID;
    public string Name;
	public bool IsDefault;
	public RuneData[] Runes;
}

public struct HeroRuneSetsData
{
    public short HeroID;
    public RuneSetData[] RuneSets;
}
