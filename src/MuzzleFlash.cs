using UnityEngine;

/// <summary>
/// The flash at a soldier's weapon that FireWeapon shows for a moment. It sits on an active object
/// at the muzzle and becomes its soldier's WeaponMuzzleFlash when enabled.
/// </summary>
public class MuzzleFlash : MonoBehaviour
{
    /// The flash object (light or sprite), hidden in the scene.
    public GameObject Flash;
    public float ShowTime = 0.05f;
    private float RemainingTime;

    void OnEnable()
    {
        GetComponentInParent<SoldierHandler>().Data.WeaponMuzzleFlash = this;
    }

    public void Show()
    {
        RemainingTime = ShowTime;
        Flash.SetActive(true);
    }

    void Update()
    {
        if(RemainingTime <= 0f)
            return;

        RemainingTime -= Time.deltaTime;
        if(RemainingTime <= 0f)
            Flash.SetActive(false);
    }
}
