using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An enemy soldier or vehicle. LevelEventManager decides what it does (UpdateAIMovement,
/// UpdateAIActions); this carries it out and runs the weapon timers. FireSpeed, ReloadSpeed and
/// WeaponSwitchSpeed are rates: a speed of 2 takes half a second.
/// </summary>
public class SoldierHandler : MonoBehaviour
{
    public SoldierHandlerData Data = new SoldierHandlerData();

    /// The template's own part objects of each kind; the Set* calls show one of each kind.
    public SoldierHandlerParts Parts = new SoldierHandlerParts();

    /// Debug label over the soldier, showing its path's name.
    public TextMesh DebugTierText;

    public Vector3 SpawnPosition { get; private set; }
    public Quaternion SpawnRotation { get; private set; }

    private string CurrentAnimation;
    private float ActionTime;

    #region PARTS
    public void SetWeapon(GameObject Part, Material Mat) { SetPart(Parts.Weapon, Part, Mat); }
    public void SetAmmo(GameObject Part, Material Mat) { SetPart(Parts.Ammo, Part, Mat); }
    public void SetBody(GameObject Part, Material Mat) { SetPart(Parts.Body, Part, Mat); }
    public void SetHand(GameObject Part, Material Mat) { SetPart(Parts.Hand, Part, Mat); }
    public void SetHead(GameObject Part, Material Mat) { SetPart(Parts.Head, Part, Mat); }
    public void SetPant(GameObject Part, Material Mat) { SetPart(Parts.Pants, Part, Mat); }
    public void SetShoe(GameObject Part, Material Mat) { SetPart(Parts.Shoes, Part, Mat); }

    /// <summary>
    /// Shows the part of this kind named as the wanted one and hides the rest; a null part hides
    /// them all and a null material keeps the part's own.
    /// </summary>
    private void SetPart(List<GameObject> KindParts, GameObject Part, Material Mat)
    {
        for(int i = 0; i < KindParts.Count; i++)
        {
            bool IsWanted = Part != null && KindParts[i].name == Part.name;

            KindParts[i].SetActive(IsWanted);

            if(IsWanted && Mat != null)
                KindParts[i].GetComponent<Renderer>().material = Mat;
        }
    }
    #endregion

    #region DAMAGE
    /// <summary>
    /// A hit on one of the head parts is a headshot. At 0 health the soldier dies and pays
    /// 100 per tier, twice that for a headshot kill. Vehicles only ricochet.
    /// </summary>
    public void HitSoldier(int Damage, GameObject HitPart = null)
    {
        if(!Data.IsAlive)
            return;

        if(Data.IsVehicle)
        {
            SoundManager.Instance.PlaySound("Ricochet" + (Random.Range(0, 5) + 1), transform.position, 1f, 2f);
            return;
        }

        bool IsHeadshot = HitPart != null && Parts.Head.Contains(HitPart);

        if(IsHeadshot)
            LevelEventManager.Instance.TotalLevelHeadshots++;

        Data.RemainingHealth -= Damage;

        if(Data.RemainingHealth > 0)
            return;

        Data.IsAlive = false;

        PlayAnimation("death", 1f);

        int Reward = 100 * Data.Tier;

        GameManager.Instance.AddMoney(Reward, false);
        LevelEventManager.Instance.PickupRewardText.SetAtPosition(transform.position + Vector3.up * 2f, "+$" + Reward);

        if(IsHeadshot)
        {
            GameManager.Instance.AddMoney(Reward, false);
            LevelEventManager.Instance.BonusRewardText.SetAtPosition(transform.position + Vector3.up * 2.5f, "Headshot +$" + Reward);
        }
    }
    #endregion

    #region ANIMATION
    /// <summary>
    /// Plays the animation once the one playing has run through.
    /// </summary>
    public void QueueAnimation(string Name, float Speed)
    {
        if(CurrentAnimation == null || GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
            PlayAnimation(Name, Speed);
    }

    private void PlayAnimation(string Name, float Speed)
    {
        Animator SoldierAnimator = GetComponent<Animator>();

        SoldierAnimator.SetFloat("PlaybackSpeed", Speed);
        SoldierAnimator.Play(Name, 0, 0f);

        CurrentAnimation = Name;
    }
    #endregion

    #region MOVEMENT
    public void MoveRigidbody(Vector3 Position, Quaternion Rotation, bool AtOnce = false)
    {
        if(AtOnce)
        {
            transform.position = Position;
            transform.rotation = Rotation;
            return;
        }

        Rigidbody Body = GetComponent<Rigidbody>();

        Body.MovePosition(Position);
        Body.MoveRotation(Rotation);
    }

    /// <summary>
    /// Steps toward the position at Speed units a second, keeping the current facing.
    /// </summary>
    public void MoveTowardPosition(Vector3 Position, float Speed)
    {
        MoveRigidbody(Vector3.MoveTowards(transform.position, Position, Speed * Time.deltaTime), transform.rotation);
    }

    public void SetPosition(Vector3 Position, Quaternion Rotation)
    {
        MoveRigidbody(Position, Rotation, true);
    }

    public void SetSpawnPosition(Vector3 Position, Quaternion Rotation)
    {
        SpawnPosition = Position;
        SpawnRotation = Rotation;
    }

    /// <summary>
    /// Takes up the stance of Data.IsCrouched.
    /// </summary>
    public void UpdatePosition()
    {
        PlayAnimation(Data.IsCrouched ? "crouch" : "stand", 1f);
    }

    public void EnterCover()
    {
        Data.IsHiding = true;
        Data.TimeSinceSoldierToggleHide = 0f;
    }

    public void LeaveCover()
    {
        Data.IsHiding = false;
        Data.IsCrouched = false;
        Data.TimeSinceSoldierToggleHide = 0f;

        UpdatePosition();
    }
    #endregion

    #region WEAPON
    /// <summary>
    /// One shot with muzzle flash, tracer and sound. Aimed at the player, it hits one time in ten
    /// per tier; PlayerDamage then decides if the player is open to it.
    /// </summary>
    public void FireWeapon(bool IsAimedAtPlayer)
    {
        Data.AmmoRemaining--;
        Data.TimeSinceBulletFire = 0f;

        Data.WeaponMuzzleFlash.Show();
        PlayAnimation("fire", 1f);
        SoundManager.Instance.PlaySound("AK47Fire" + (Random.Range(0, 2) + 1), transform.position, 1f, 1f);

        bool IsHit = IsAimedAtPlayer && Random.Range(0, 10) < Data.Tier;

        Vector3 Muzzle = Data.WeaponMuzzleFlash.transform.position;
        Vector3 Target = IsAimedAtPlayer ? CameraManager.Instance.MainCamera.transform.position : Muzzle + transform.forward;

        if(!IsHit)
            Target += Random.insideUnitSphere * 2f;

        Instantiate(SoldierManager.Instance.TracerPrefab, Muzzle, Quaternion.LookRotation(Target - Muzzle));

        if(IsHit)
            LevelEventManager.Instance.PlayerDamage();
    }

    public void ReloadWeapon()
    {
        Data.IsReloading = true;
        ActionTime = 0f;

        PlayAnimation("reload", Data.ReloadSpeed);
        SoundManager.Instance.PlaySound("AK47Reload", transform.position, 1f, 1f);
    }

    /// <summary>
    /// The first pull-out of the weapon; the soldier may fire once it is done.
    /// </summary>
    public void ChangeWeapon()
    {
        Data.IsSwitchingWeapon = true;
        ActionTime = 0f;

        PlayAnimation("pullout", Data.WeaponSwitchSpeed);
    }

    void Update()
    {
        Data.TimeSinceBulletFire += Time.deltaTime;
        ActionTime += Time.deltaTime;

        if(Data.IsWaitingOnWeaponCooldown && Data.TimeSinceBulletFire * Data.FireSpeed >= 1f)
            Data.IsWaitingOnWeaponCooldown = false;

        if(Data.IsReloading && ActionTime * Data.ReloadSpeed >= 1f)
        {
            Data.IsReloading = false;
            Data.AmmoRemaining = Data.AmmoPerClip;
        }

        if(Data.IsSwitchingWeapon && ActionTime * Data.WeaponSwitchSpeed >= 1f)
        {
            Data.IsSwitchingWeapon = false;
            Data.HasDoneInitialWeaponPullOut = true;
        }
    }
    #endregion
}
