/*
 * Runs the weapon shop: WeaponData holds each weapon's stats, and a weapon's index in that list is
 * the ID used for ownership, equipping and the shop rows. Ownership and the equipped ID live in
 * SaveDataManager, and money lives in GameManager. A purchase deducts money, marks ownership,
 * saves, then equips; equipping saves again and refreshes the shop and weapon-screen labels
 * through UpdateValues. Start makes sure weapon 1 is owned.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// Inspector-set stats for one weapon; its position in WeaponData is its ID.
/// </summary>
[System.Serializable]
public class WeaponStats {

	public int					Price;
	public string				Name;
	public int					Tier;
	public RenderTexture		WeaponTexture;
	public WeaponManager.FireMethods	FireMethod;
	public float				WaitBeforeFire;
	public float				WaitBetweenShots;

	public int					DamageAmount				= 1;
	public int					AmmoAmount					= 8;

	public bool					IsShotgun;

	public WeaponStats() {
	}

}

/// <summary>
/// One shop row; ShopData[i] shows weapon i, and UpdateValues fills its labels and texture without
/// null checks.
/// </summary>
[System.Serializable]
public class WeaponShopObjects {

	public GameObject			Container;

	public UITexture			WeaponTexture;
	public UILabel				WeaponInfo;
	public UILabel				WeaponButtonLabel;
	public UISprite				WeaponBackground;

	public WeaponShopObjects() {
	}

}

/// <summary>
/// One screen's weapon summary; any of its fields may be left unset, because UpdateValues skips
/// null ones.
/// </summary>
[System.Serializable]
public class WeaponScreenObjects {

	public UITexture			ActiveWeaponTexture;
	public UILabel				ActiveWeaponInfo;
	public UILabel				NewWeaponInfo;
	public UILabel				MoneyInfo;

	public WeaponScreenObjects() {
	}

}

public class WeaponManager : MonoBehaviour {

	public enum					FireMethods {
		Press,
		Hold
	}

	public static WeaponManager Instance;

	public UILabel				ShopScreenTitle;

	/// <summary>
	/// Weapon ID set by MarkPurchaseID and bought by the parameterless PurchaseWeapon; it stays 0
	/// until something marks it.
	/// </summary>
	private int					StoredPurchaseID;

	public List<WeaponStats>	WeaponData					= new List<WeaponStats>();
	public List<WeaponScreenObjects>	WeaponScreenObjs	= new List<WeaponScreenObjects>();
	public List<WeaponShopObjects>	ShopData				= new List<WeaponShopObjects>();

	void Awake() {
		Instance				= (Instance == null ? this : Instance);
	}

	void Start() {
		// Weapon 1 goes through the normal purchase path silently, so its price is still checked
		// and deducted; a successful purchase also equips it, which calls UpdateValues.
		if( DoesOwnWeapon( 1 ) == false ) {
			PurchaseWeapon( 1, true );
		} else {
			UpdateValues();
		}
	}

	public void UpdateValues() {
		int		EquippedWeaponID	= GetCurrentEquippedWeapon();

		for( int i = 0; i < WeaponScreenObjs.Count; i++ ) {
			if( WeaponScreenObjs[i].ActiveWeaponInfo != null ) {
				// Bracketed hex codes set NGUI label colours, and [-] ends the last one.
				WeaponScreenObjs[i].ActiveWeaponInfo.text	= "[DDFF22]Equipped:[-]\n" + GetWeaponName( EquippedWeaponID ) + "\nTier " + GetWeaponTier( EquippedWeaponID );
			}

			if( WeaponScreenObjs[i].ActiveWeaponTexture != null ) {
				WeaponScreenObjs[i].ActiveWeaponTexture.mainTexture	= GetWeaponTexture( EquippedWeaponID );
			}

			if( WeaponScreenObjs[i].MoneyInfo != null ) {
				WeaponScreenObjs[i].MoneyInfo.text			= "[DDFF22]Cash Owned:[-] $" + GameManager.Instance.GetRemainingMoney().ToString( "N" );
			}

			int		NumWeaponsCanAfford	= GetTotalWeaponsCanAfford();
			if( WeaponScreenObjs[i].NewWeaponInfo != null ) {
				WeaponScreenObjs[i].NewWeaponInfo.text		= (NumWeaponsCanAfford > 0 ? "+" + NumWeaponsCanAfford + " available" : string.Empty);
			}
		}

		for( int i = 0; i < ShopData.Count; i++ ) {
			// Owned weapons show Equipped or Tap to equip; unowned ones show their price,
			// formatted with "N", so 1500 reads 1,500.00 under an English culture.
			ShopData[i].WeaponButtonLabel.text		= (DoesOwnWeapon( i ) == true ? (IsEquipped( i ) == true ? "Already Owned\n[FF5500](Equipped)[-]" : "Already Owned\n[FFFF00](Tap to equip)[-]") : "Purchase\n[FFFF00][sup]$" + GetWeaponPrice( i ).ToString( "N" ));
			ShopData[i].WeaponInfo.text				= "[FFAA00]Tier " + GetWeaponTier( i ) + "[-]\n[DDFF22]" + GetWeaponName( i ) + "[-]\n" + GetWeaponDamage( i ) + " Damage";
			ShopData[i].WeaponTexture.mainTexture	= GetWeaponTexture( i );
		}

		ShopScreenTitle.text	= "[FF5500]Purchase[-] and [FF5500]equip[-] new weapons! - [DDFF22]Cash Owned:[-] $" + GameManager.Instance.GetRemainingMoney().ToString( "N" );
	}

	/// <summary>
	/// Counts weapons not yet owned whose price the current money covers: with 500 cash and unowned
	/// prices of 300 and 800, the result is 1.
	/// </summary>
	public int GetTotalWeaponsCanAfford() {
		int		TotalCanAfford		= 0;
		for( int i = 0; i < WeaponData.Count; i++ ) {
			if( CanAffordWeapon( i ) == true && DoesOwnWeapon( i ) == false ) {
				TotalCanAfford++;
			}
		}

		return TotalCanAfford;
	}

	public int GetCurrentEquippedWeapon() {
		return SaveDataManager.Instance.GlobalData.EquippedWeaponID;
	}

	public bool CanAffordWeapon( int ID ) {
		// The comparison is inclusive, so cash equal to the price is enough.
		return (GameManager.Instance.GetRemainingMoney() >= WeaponData[ID].Price);
	}

	public bool DoesOwnWeapon( int ID ) {
		// Indexes the saved ownership array by weapon ID, so it needs an entry for every ID in
		// WeaponData.
		return SaveDataManager.Instance.GlobalData.DoesOwnWeapon[ID];
	}

	public bool IsEquipped( int ID ) {
		return (SaveDataManager.Instance.GlobalData.EquippedWeaponID == ID);
	}

	public string GetWeaponName( int ID ) {
		return WeaponData[ID].Name;
	}

	public int GetWeaponPrice( int ID ) {
		return WeaponData[ID].Price;
	}

	public int GetWeaponTier( int ID ) {
		return WeaponData[ID].Tier;
	}

	public int GetWeaponDamage( int ID ) {
		return WeaponData[ID].DamageAmount;
	}

	public int GetWeaponAmmo( int ID ) {
		return WeaponData[ID].AmmoAmount;
	}

	public FireMethods GetWeaponFireMethod( int ID ) {
		return WeaponData[ID].FireMethod;
	}

	public float GetWeaponWaitBeforeFire( int ID ) {
		return WeaponData[ID].WaitBeforeFire;
	}

	public float GetWeaponWaitBetweenShots( int ID ) {
		return WeaponData[ID].WaitBetweenShots;
	}

	public bool GetWeaponIsShotgun( int ID ) {
		return WeaponData[ID].IsShotgun;
	}

	public RenderTexture GetWeaponTexture( int ID ) {
		return WeaponData[ID].WeaponTexture;
	}

	/// <summary>
	/// Lets a later parameterless PurchaseWeapon call buy the ID marked here.
	/// </summary>
	public void MarkPurchaseID( int ID ) {
		StoredPurchaseID	= ID;
	}

	public void PurchaseWeapon() {
		PurchaseWeapon( StoredPurchaseID, false );
	}

	public void PurchaseWeapon( int ID, bool SilentPurchase = false ) {
		// Only IDs past the end of WeaponData are rejected here.
		if( ID >= WeaponData.Count ) {
			Debug.LogError( "Weapon purchase attempt failed! Invalid weapon ID: " + ID );
			return;
		}

		if( Instance.CanAffordWeapon( ID ) == true ) {
			// Money is deducted and ownership saved before equipping; EquipWeapon then saves the
			// global data a second time and refreshes the UI.
			GameManager.Instance.AddMoney( -GetWeaponPrice( ID ), false );

			SaveDataManager.Instance.GlobalData.DoesOwnWeapon[ID]	= true;

			SaveDataManager.Instance.SaveSingle( SaveDataManager.SaveDataTypes.SavedData_GlobalData );

			EquipWeapon( ID, false );

			if( SilentPurchase == false ) {
				GoogleAnalytics.Instance.LogEvent( "Purchased Weapon", GetWeaponName( ID ), string.Empty, 0 );
				MessagePopupManager.Instance.ShowMessage( "Purchase successful!", "You just purchased the '" + GetWeaponName( ID ) + "', it has been equipped automatically!" );
			}
		} else {
			if( SilentPurchase == false ) {
				// The shortage message shows TotalMoney unformatted next to the formatted price,
				// and offers a button that opens the more-cash overlay.
				MessagePopupManager.Instance.ShowMessage( "Not enough cash!", "Sorry but you only have $" + SaveDataManager.Instance.GlobalData.TotalMoney + " which is not enough money to afford the " + GetWeaponName( ID ) + " for $" + GetWeaponPrice( ID ).ToString( "N" ) + "!", GameManager.Instance.OpenMoreCashOverlay, null, "Get more cash!", "Close" );
			} else {
				Debug.LogWarning( "Failed to silently purchase weapon ID " + ID + " because the player did not have enough money! (Silent purchased weapons should be set to be free)" );
			}
		}
	}

	public void EquipWeapon( int ID, bool ShowMessage = true ) {
		// Saves the new equipped ID at once, then refreshes the shop labels and tells
		// LevelUIManager of the change; ShowMessage adds a popup and an analytics event.
		SaveDataManager.Instance.GlobalData.EquippedWeaponID	= ID;

		SaveDataManager.Instance.SaveSingle( SaveDataManager.SaveDataTypes.SavedData_GlobalData );

		if( ShowMessage == true ) {
			GoogleAnalytics.Instance.LogEvent( "Equipped Weapon", GetWeaponName( ID ), string.Empty, 0 );
			MessagePopupManager.Instance.ShowMessage( "Weapon equipped!", "The '" + GetWeaponName( ID ) + "' has been equipped!" );
		}

		UpdateValues();
		LevelUIManager.Instance.OnWeaponChange();
	}

}
