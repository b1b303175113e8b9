/*
 * Holds soldier state. SoldierHandlerParts groups GameObject lists by slot and is serializable so
 * Unity can store it on components. SoldierHandlerData is a set of flags, counters and timers with
 * no logic of its own.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoldierHandlerParts
{
	public List<GameObject> Weapon = new List<GameObject>();
	public List<GameObject> Ammo = new List<GameObject>();
	public List<GameObject> Body = new List<GameObject>();
	public List<GameObject> Hand = new List<GameObject>();
	public List<GameObject> Head = new List<GameObject>();
	public List<GameObject> Pants = new List<GameObject>();
	public List<GameObject> Shoes = new List<GameObject>();
}

public class SoldierHandlerData
{
	/// <summary>
	/// IsAlive is the only value set here. Every other bool starts false and every number at zero,
	/// so SpeedMultiplier, for example, is 0 until assigned.
	/// </summary>
	public SoldierHandlerData()
	{
		IsAlive = true;
	}
	
	public bool IsAlive
	{ get; set; }
	
	public bool HasSpawned
	{ get; set; }
	
	public bool IsMoving
	{ get; set; }
	
	public bool CanMove
	{ get; set; }
	
	/// <summary>
	/// Two entries, indices 0 and 1. The setter swaps the whole array reference, so an assigned
	/// array can have a different length.
	/// </summary>
	private bool[] _IsLayerCrossFading = new bool[2];
	public bool[] IsLayerCrossFading
	{
		set	{ _IsLayerCrossFading = value; }
		get	{ return _IsLayerCrossFading; }
	}
	
	public bool HasReachedDestination
	{ get; set; }
	
	public bool IsHiding
	{ get; set; }
	
	public bool IsShooting
	{ get; set; }
	
	public bool IsReloading
	{ get; set; }
	
	public bool IsCrouched
	{ get; set; }

	public bool IsProne
	{ get; set; }
	
	public bool IsBoss
	{ get; set; }
	
	public bool IsVehicle
	{ get; set; }
	
	public bool HasDoneInitialWeaponPullOut
	{ get; set; }
	
	public bool IsSwitchingWeapon
	{ get; set; }
	
	public bool IsUsingPistol
	{ get; set; }
	
	public int RandomPistolID
	{ get; set; }
	
	public int Tier
	{ get; set; }
	
	public int AmmoPerClip
	{ get; set; }
	
	public int RemainingHealth
	{ get; set; }
	
	public int AmmoRemaining
	{ get; set; }
	
	public float TimeSinceNotHiding
	{ get; set; }
	
	public float TimeSinceBulletFire
	{ get; set; }
	
	public int TotalGrenades
	{ get; set; }
	
	public float ReloadSpeed
	{ get; set; }

	public float FireSpeed
	{ get; set; }
	
	public float TimeSinceSoldierToggleHide
	{ get; set; }
	
	public float SoldierHideTime
	{ get; set; }
	
	public float SoldierShowTime
	{ get; set; }
	
	public float RemainingDelay
	{ get; set; }
	
	public float BezierLength
	{ get; set; }
	
	public float CurPercentFromDest
	{ get; set; }
	
	public float CurrentMovementSpeed
	{ get; set; }
	
	public float WeaponSwitchSpeed
	{ get; set; }
	
	public bool WaitForSpawn
	{ get; set; }
	
	public float SpeedMultiplier
	{ get; set; }
	
	public Vector3 CurrentRandomMoveAmount
	{ get; set; }
	
	public bool IsWaitingOnWeaponCooldown
	{ get; set; }
	
	public MuzzleFlash WeaponMuzzleFlash
	{ get; set; }
}
