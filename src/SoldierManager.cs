/*
 * Spawns enemy soldiers and vehicles from template prefabs and keeps each spawned object in
 * CurrentLevelSoldiers, so a level can remove them one at a time or all at once. The tier-based
 * CreateSoldier picks random parts from PartList. The short overload fills in null materials. Both
 * end in the full overload, which dresses the model and scales its stats by the active save slot's
 * completion count. Seeds passed in make the part picks repeatable, but they reseed Unity's shared
 * random state, so other code drawing random numbers afterwards follows from them too.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class SoldierManager : MonoBehaviour {

	/// <summary>
	/// Set by the first Awake only; later instances leave it pointing at the first one.
	/// </summary>
	public static SoldierManager Instance;

	public GameObject		SoldierModelTemplate;
	public GameObject		VehicleModelTemplate;
	public GameObject		TracerPrefab;
	public SoldierPartTiers PartList	= new SoldierPartTiers();

	/// <summary>
	/// Spawned soldiers and vehicles in spawn order, which is the index RemoveSoldierById uses; the
	/// list is created in Awake, so spawn calls must come after it.
	/// </summary>
	public List<GameObject>	CurrentLevelSoldiers							{ get; set; }


	void Awake() {
		Instance					= (Instance == null ? this : Instance);

		CurrentLevelSoldiers		= new List<GameObject>();

		Application.runInBackground	= true;
	}

	/// <summary>
	/// Vehicles only get IsVehicle and SpeedMultiplier; none of the soldier path's tier, health or
	/// ammo scaling applies.
	/// </summary>
	public void CreateVehicle( LevelEnemySpawnData EnemySpawnData ) {
		GameObject	NewSoldier	= Instantiate( VehicleModelTemplate );

		SoldierHandler	Handler	= NewSoldier.GetComponent<SoldierHandler>();

		CurrentLevelSoldiers.Add( NewSoldier );

		Handler.Data.IsVehicle			= true;
		Handler.Data.SpeedMultiplier	= EnemySpawnData.SpeedMultiplier;
	}

	/// <summary>
	/// Tier is 1-based, so Tier 1 reads PartList.Tier entry 0. With Seed 42 the weapon, ammo, body,
	/// pants, hand and shoes picks repeat on every call; with no seed, the current tick count cast
	/// to int is used.
	/// </summary>
	public void CreateSoldier( LevelEnemySpawnData EnemySpawnData, int Tier = 1, int Seed = -1, int HeadSeed = -1 ) {
		if( Seed >= 0 ) {
			UnityEngine.Random.InitState( Seed );
		} else {
			UnityEngine.Random.InitState( (int)DateTime.Now.Ticks );
		}
		Tier--;

		SoldierParts	Data		= PartList.Tier[Tier];

		// The order of these draws is part of what a seed reproduces; adding or reordering a draw
		// changes every later pick for the same seed.
		int		WeaponId			= UnityEngine.Random.Range( 0, Data.Weapon.Count );

		// Weapon, hand and shoes keep a null material; only ammo, body, pants and head pick one
		// from their Mats list.
		GameObject	WeaponObj		= null;
		Material	WeaponMat		= null;
		if( Data.Weapon.Count > 0 ) {
			WeaponObj				= Data.Weapon[WeaponId].Part;
		}

		int		AmmoId				= UnityEngine.Random.Range( 0, Data.Ammo.Count );

		GameObject	AmmoObj			= null;
		Material	AmmoMat			= null;
		if( Data.Ammo.Count > 0 ) {
			AmmoObj					= Data.Ammo[AmmoId].Part;

			if( AmmoObj != null ) {
				AmmoMat				= Data.Ammo[AmmoId].Mats[UnityEngine.Random.Range( 0, Data.Ammo[AmmoId].Mats.Count )];
			}
		}

		int		BodyId				= UnityEngine.Random.Range( 0, Data.Body.Count );

		GameObject	BodyObj			= null;
		Material	BodyMat			= null;
		if( Data.Body.Count > 0 ) {
			BodyObj					= Data.Body[BodyId].Part;

			if( BodyObj != null ) {
				BodyMat				= Data.Body[BodyId].Mats[UnityEngine.Random.Range( 0, Data.Body[BodyId].Mats.Count )];
			}
		}

		int		PantsId				= UnityEngine.Random.Range( 0, Data.Pants.Count );

		GameObject	PantsObj		= null;
		Material	PantsMat		= null;
		if( Data.Pants.Count > 0 ) {
			PantsObj				= Data.Pants[PantsId].Part;

			if( PantsObj != null ) {
				PantsMat			= Data.Pants[PantsId].Mats[UnityEngine.Random.Range( 0, Data.Pants[PantsId].Mats.Count )];
			}
		}

		int		HandId				= UnityEngine.Random.Range( 0, Data.Hand.Count );

		GameObject	HandObj			= null;
		Material	HandMat			= null;
		if( Data.Hand.Count > 0 ) {
			HandObj					= Data.Hand[HandId].Part;
		}

		int		ShoesId				= UnityEngine.Random.Range( 0, Data.Shoes.Count );

		GameObject	ShoesObj		= null;
		Material	ShoesMat		= null;
		if( Data.Shoes.Count > 0 ) {
			ShoesObj				= Data.Shoes[ShoesId].Part;
		}

		// The head is reseeded separately, so HeadSeed can vary the head while Seed keeps the same
		// kit; the ammo roll in the full overload then continues from this state.
		UnityEngine.Random.InitState( HeadSeed >= 0 ? HeadSeed : (int)DateTime.Now.Ticks );
		int		HeadId				= UnityEngine.Random.Range( 0, Data.Head.Count );

		GameObject	HeadObj			= null;
		Material	HeadMat			= null;
		if( Data.Head.Count > 0 ) {
			HeadObj					= Data.Head[HeadId].Part;

			if( HeadObj != null ) {
				HeadMat				= Data.Head[HeadId].Mats[UnityEngine.Random.Range( 0, Data.Head[HeadId].Mats.Count )];
			}
		}

		CreateSoldier( EnemySpawnData, WeaponObj, WeaponMat, AmmoObj, AmmoMat, BodyObj, BodyMat, HandObj, HandMat, HeadObj, HeadMat, PantsObj, PantsMat, ShoesObj, ShoesMat );
	}

	public void CreateSoldier( LevelEnemySpawnData EnemySpawnData, GameObject Weapon, GameObject Ammo, GameObject Body, GameObject Hand, GameObject Head, GameObject Pants, GameObject Shoes ) {
		CreateSoldier( EnemySpawnData, Weapon, null, Ammo, null, Body, null, Hand, null, Head, null, Pants, null, Shoes, null );
	}

	public void CreateSoldier( LevelEnemySpawnData EnemySpawnData, GameObject WeaponObj, Material WeaponMat, GameObject AmmoObj, Material AmmoMat, GameObject BodyObj, Material BodyMat, GameObject HandObj, Material HandMat, GameObject HeadObj, Material HeadMat, GameObject PantsObj, Material PantsMat, GameObject ShoesObj, Material ShoesMat ) {
		GameObject	NewSoldier	= Instantiate( SoldierModelTemplate );

		SoldierHandler	Handler	= NewSoldier.GetComponent<SoldierHandler>();

		Handler.SetWeapon( WeaponObj, WeaponMat );
		Handler.SetAmmo( AmmoObj, AmmoMat );
		Handler.SetBody( BodyObj, BodyMat );
		Handler.SetHand( HandObj, HandMat );
		Handler.SetHead( HeadObj, HeadMat );
		Handler.SetPant( PantsObj, PantsMat );
		Handler.SetShoe( ShoesObj, ShoesMat );

		CurrentLevelSoldiers.Add( NewSoldier );

		int		TotalCompletions		= SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].TotalCompletions;

		// Each completion raises the tier by one, clamped to 1 to 5: EnemyTier 3 with 4
		// completions gives 5.
		Handler.Data.Tier				= Mathf.Clamp( EnemySpawnData.EnemyTier + TotalCompletions, 1, 5 );
		Handler.Data.IsBoss				= EnemySpawnData.IsBoss;
		Handler.Data.RemainingHealth	= EnemySpawnData.EnemyHealth + TotalCompletions;
		// Adds half a round per completion, and RoundToInt rounds halves to even: 6 plus 3
		// completions (7.5) gives 8, while 6 plus 1 (6.5) gives 6.
		Handler.Data.AmmoPerClip		= Mathf.RoundToInt( EnemySpawnData.TotalAmmoPerClip + (TotalCompletions / 2f) );
		// The integer Range excludes its max, so a clip of 8 starts with 2 to 7 rounds.
		Handler.Data.AmmoRemaining		= UnityEngine.Random.Range( 2, Handler.Data.AmmoPerClip );
		Handler.Data.TotalGrenades		= EnemySpawnData.TotalGrenades;
		Handler.Data.ReloadSpeed		= EnemySpawnData.ReloadSpeed;
		Handler.Data.FireSpeed			= EnemySpawnData.FireSpeed + (TotalCompletions / 10f);
		Handler.Data.WeaponSwitchSpeed	= EnemySpawnData.WeaponSwitchSpeed;
		Handler.Data.RemainingDelay		= EnemySpawnData.StartDelay;
		Handler.Data.SoldierHideTime	= EnemySpawnData.HideTime;
		Handler.Data.SoldierShowTime	= EnemySpawnData.ShowTime;
		Handler.Data.WaitForSpawn		= EnemySpawnData.WaitForSpawn;
		Handler.Data.SpeedMultiplier	= EnemySpawnData.SpeedMultiplier;

		Handler.DebugTierText.text		= "(" + EnemySpawnData.Bezier.name + ")";
	}

	public void RemoveAllSoldiers() {
		for( int i = 0; i < CurrentLevelSoldiers.Count; i++ ) {
			Destroy( CurrentLevelSoldiers[i] );
		}

		CurrentLevelSoldiers.Clear();
	}

	public void RemoveSoldierById( int SoldierId ) {
		// RemoveAt shifts every later soldier down one index, so ids held for soldiers after
		// SoldierId then point one place too far.
		Destroy( CurrentLevelSoldiers[SoldierId] );

		CurrentLevelSoldiers.RemoveAt( SoldierId );
	}

}
