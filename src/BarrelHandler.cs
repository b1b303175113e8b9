/*
 * Handles a bullet hit on a barrel: explosive barrels explode at their own position and
 * deactivate, while oil barrels leak at the hit point, facing along the hit normal.
 */
using UnityEngine;

public class BarrelHandler : MonoBehaviour
{
	public enum Type
    {
		Explosive,
		Oil
    }
	public Type BarrelType;

	public void OnHit(Vector3 BulletHitPos, Vector3 BulletHitNormal)
    {
		switch(BarrelType)
        {
			case Type.Explosive:
				LevelEventManager.Instance.DoExplosion(transform.position, false);
				gameObject.SetActive(false);
				break;

			case Type.Oil:
				LevelEventManager.Instance.DoOilLeak(BulletHitPos, Quaternion.LookRotation(BulletHitNormal), transform);
				break;
        }
    }
}
