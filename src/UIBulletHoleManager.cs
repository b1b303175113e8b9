/*
 * Stamps pooled bullet-hole sprites where the player clicks on menu screens and plays a shot
 * sound. Awake builds the pool and hooks UICamera clicks. CreateBulletHole cycles through the pool
 * as a ring, and CleanupBulletHoles hides every hole.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBulletHoleManager : MonoBehaviour {

	public static UIBulletHoleManager	Instance;

	public Transform					BulletHoleContainer;
	public GameObject					BulletHoleTemplate;

	/// <summary>
	/// Read in Awake for the pool size, and CreateBulletHole also wraps on it, so it must not grow
	/// after Awake.
	/// </summary>
	public int							MaxBulletHoles				= 20;	//Used to initially spawn the bullet holes, and obivously the max bullet holes
	private int							CurrentBulletID;

	private List<GameObject>			BulletPool					= new List<GameObject>();

	void Awake() {
		Instance		= this;

		for( int i = 0; i < MaxBulletHoles; i++ ) {
			BulletPool.Add( Instantiate( BulletHoleTemplate, Vector3.zero, Quaternion.identity, BulletHoleContainer ) );
			BulletPool[i].SetActive( false );
		}

		UICamera.onClick	+= onClick;
	}

	void OnDestroy() {
		UICamera.onClick	-= onClick;
	}

	public void onClick( GameObject ObjHit ) {
		if( LevelManager.Instance.IsInLevel == true || CameraManager.Instance.CurrentCameraMode != CameraManager.CameraMode.Menu ) {
			return;
		}

		CreateBulletHole( UICamera.currentCamera.ScreenPointToRay( UICamera.lastEventPosition ).origin, ObjHit.transform );
	}

	public void CreateBulletHole( Vector2 Position, Transform HitTransform ) {
		SoundManager.Instance.PlaySound( "USPFire1", Random.Range( 0.9f, 1.1f ), 1.0f );

		// The Vector2 parameter drops z, so holes land at z 0 in world space; setting the position
		// before SetParent keeps that world point.
		BulletPool[CurrentBulletID].transform.position	= Position;
		if( HitTransform != null ) {
			BulletPool[CurrentBulletID].transform.SetParent( HitTransform );
			UIWidget	Widget	= BulletPool[CurrentBulletID].GetComponent<UIWidget>();
			Widget.depth		= (HitTransform.GetComponent<UIWidget>().depth + 2);
			Widget.ParentHasChanged();
		}
		BulletPool[CurrentBulletID].SetActive( true );

		// With 20 holes, the 21st click reuses hole 0.
		CurrentBulletID++;
		if( CurrentBulletID >= MaxBulletHoles ) {
			CurrentBulletID				= 0;
		}
	}

	public void CleanupBulletHoles() {
		CurrentBulletID					= 0;
		for( int i = 0; i < BulletPool.Count; i++ ) {
			BulletPool[i].SetActive( false );
		}
	}

}
