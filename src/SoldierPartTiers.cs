using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One choice of a part: the part (a soldier template child, matched by name) and the materials it
/// may wear.
/// </summary>
[System.Serializable]
public class SoldierPart
{
    public GameObject Part;
    public List<Material> Mats = new List<Material>();
}

/// <summary>
/// The parts one tier of soldier may be built from.
/// </summary>
[System.Serializable]
public class SoldierParts
{
    public List<SoldierPart> Weapon = new List<SoldierPart>();
    public List<SoldierPart> Ammo = new List<SoldierPart>();
    public List<SoldierPart> Body = new List<SoldierPart>();
    public List<SoldierPart> Hand = new List<SoldierPart>();
    public List<SoldierPart> Head = new List<SoldierPart>();
    public List<SoldierPart> Pants = new List<SoldierPart>();
    public List<SoldierPart> Shoes = new List<SoldierPart>();
}

/// <summary>
/// Tier[0] is tier 1; SoldierManager.CreateSoldier reads hands, shoes and ammo materials from it.
/// </summary>
[System.Serializable]
public class SoldierPartTiers
{
    public List<SoldierParts> Tier = new List<SoldierParts>();
}
