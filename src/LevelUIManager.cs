using UnityEngine;

/// <summary>
/// The in-level HUD: ammo, health, cover, weapon, the move-up message, the boss health bar and
/// the remaining level time.
/// </summary>
public class LevelUIManager : MonoBehaviour
{
    public static LevelUIManager Instance;

    /// Rounds in the clip over the clip size, e.g. "7/12".
    public UILabel AmmoLabel;
    /// Health remaining.
    public UILabel HealthLabel;
    /// The equipped weapon's name.
    public UILabel WeaponLabel;
    /// The remaining level time, updated each frame.
    public UILabel TimeLabel;
    /// Shown while the player is in cover.
    public GameObject CoverIndicator;
    /// The "move up" message, shown while walking to the next position.
    public GameObject MoveUpMessage;
    /// The boss health bar, shown while the boss helicopter is there.
    public GameObject BossHealthBar;
    /// The bar's fill: its x scale is the boss's remaining health over its maximum.
    public Transform BossHealthFill;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        TimeLabel.text = TimeToFormattedOutput(Mathf.Max(0f, LevelEventManager.Instance.RemainingLevelTime), ":", true);
    }

    public void OnLevelEntered()
    {
        OnWeaponChange();
        OnHealthChange();
        OnCoverChange();
    }

    public void OnAmmoChange()
    {
        AmmoLabel.text = LevelEventManager.Instance.AmmoInClip + "/" + WeaponManager.Instance.GetWeaponAmmo(WeaponManager.Instance.GetCurrentEquippedWeapon());
    }

    public void OnHealthChange()
    {
        HealthLabel.text = LevelEventManager.Instance.HealthRemaining.ToString();
    }

    public void OnCoverChange()
    {
        CoverIndicator.SetActive(LevelEventManager.Instance.IsPlayerInCover);
    }

    public void OnWeaponChange()
    {
        WeaponLabel.text = WeaponManager.Instance.GetWeaponName(WeaponManager.Instance.GetCurrentEquippedWeapon());
        OnAmmoChange();
    }

    public void ShowMoveUpMessage()
    {
        MoveUpMessage.SetActive(true);
    }

    public void HideMoveUpMessage()
    {
        MoveUpMessage.SetActive(false);
    }

    public void OnBossSpawn()
    {
        BossHealthBar.SetActive(true);
        OnBossHealthChange();
    }

    public void OnBossDespawn()
    {
        BossHealthBar.SetActive(false);
    }

    public void OnBossHealthChange()
    {
        BossHealthFill.localScale = new Vector3(Mathf.Clamp01((float)BossHeliController.Instance.RemainingHealth / BossHeliController.Instance.MaxHealth), 1f, 1f);
    }

    /// <summary>
    /// Hours, minutes, seconds and hundredths, two digits each, e.g. 65.43 seconds gives
    /// "00:01:05:43". Leaderboard scores are in milliseconds, level times in seconds.
    /// </summary>
    public string TimeToFormattedOutput(float TimeValue, string Separator, bool TimeIsInSeconds = false)
    {
        int Hundredths = Mathf.RoundToInt(TimeIsInSeconds ? TimeValue * 1000f : TimeValue) / 10;
        return (Hundredths / 360000).ToString("00") + Separator + (Hundredths / 6000 % 60).ToString("00") + Separator +
            (Hundredths / 100 % 60).ToString("00") + Separator + (Hundredths % 100).ToString("00");
    }
}
