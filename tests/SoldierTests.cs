/*
 * Drives enemy soldiers through a built scene and checks the results: damage and kill rewards,
 * headshot counts, weapon timers advanced with UnityPlayer.Run, cover cycles run by
 * UpdateAIActions, and shooting by name through Do. Each test first calls Host.Build(DataPath) and
 * then reads state from the SoldierManager, LevelEventManager and GameManager singletons. The
 * helpers get a new soldier back as the last entry of CurrentLevelSoldiers, so they rely on
 * creation appending to that list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// Enemy soldiers: damage, death and its rewards, headshots, weapon timers, hiding and shots at
/// the player.
[Collection("Scene")]
public class SoldierTests : SceneTest
{
    /// A soldier SoldierManager builds at the menu, where LevelEventManager leaves it alone.
    static SoldierHandler NewSoldier(int Health, int Tier)
    {
        // Tier goes both into the spawn data and as the second argument. The clip of 6 and the
        // speeds 2, 1 and 2 are the values the timer test measures against.
        SoldierManager.Instance.CreateSoldier(new LevelEnemySpawnData { EnemyTier = Tier, EnemyHealth = Health, TotalAmmoPerClip = 6,
            FireSpeed = 2f, ReloadSpeed = 1f, WeaponSwitchSpeed = 2f, Bezier = new GameObject("TestPath").AddComponent<BezierCurve>() }, Tier);
        return Last();
    }

    static SoldierHandler Last()
    {
        List<GameObject> All = SoldierManager.Instance.CurrentLevelSoldiers;
        // An empty list makes this index -1 and throws.
        return All[All.Count - 1].GetComponent<SoldierHandler>();
    }

    [Fact]
    public void HitsKillWithRewardsAndHeadshotsCount()
    {
        Host.Build(DataPath);
        LevelEventManager Events = LevelEventManager.Instance;
        SoldierHandler Soldier = NewSoldier(3, 2);
        // The single active head part; passing it as the hit object is what counts a hit as a
        // headshot.
        GameObject Head = Soldier.Parts.Head.Find(Part => Part.activeSelf);
        // It wears its own tier's gear.
        Assert.Equal("Hand2 Shoes2", Soldier.Parts.Hand.Find(Part => Part.activeSelf).name + " " + Soldier.Parts.Shoes.Find(Part => Part.activeSelf).name);
        int Money = GameManager.Instance.GetRemainingMoney();

        // With health 3, a body hit and a head hit leave 1. The headshot is counted at once, but
        // no money is paid until the kill.
        Soldier.HitSoldier(1, Soldier.gameObject);
        Soldier.HitSoldier(1, Head);
        Assert.True(Soldier.Data.IsAlive);
        Assert.Equal(1, Events.TotalLevelHeadshots);
        Assert.Equal(Money, GameManager.Instance.GetRemainingMoney());

        // A headshot kill pays 100 per tier twice.
        Soldier.HitSoldier(1, Head);
        Assert.False(Soldier.Data.IsAlive);
        Assert.Equal(2, Events.TotalLevelHeadshots);
        // Tier 2 gives 200 for the kill plus a 200 headshot bonus, so 400 in total, which matches
        // the two reward texts.
        Assert.Equal(Money + 400, GameManager.Instance.GetRemainingMoney());
        Assert.Equal(400, Events.TotalLevelEarnings);
        Assert.Equal("+$200", Events.PickupRewardText.SelfTextMesh.text);
        Assert.Equal("Headshot +$200", Events.BonusRewardText.SelfTextMesh.text);

        // The dead take no more hits.
        Soldier.HitSoldier(5, Head);
        Assert.Equal(2, Events.TotalLevelHeadshots);
        Assert.Equal(Money + 400, GameManager.Instance.GetRemainingMoney());

        // Damage 5 exceeds health 2, so this is a plain tier-1 kill: 100 more, bringing the total
        // to 500.
        NewSoldier(2, 1).HitSoldier(5);
        Assert.Equal(Money + 500, GameManager.Instance.GetRemainingMoney());

        // A vehicle only ricochets.
        SoldierManager.Instance.CreateVehicle(new LevelEnemySpawnData());
        Last().HitSoldier(5);
        Assert.True(Last().Data.IsAlive);
        Assert.Equal(Money + 500, GameManager.Instance.GetRemainingMoney());
    }

    [Fact]
    public void WeaponTimersFollowTheirSpeeds()
    {
        Host.Build(DataPath);
        SoldierHandler Soldier = NewSoldier(5, 1);
        SoldierHandlerData Data = Soldier.Data;

        // WeaponSwitchSpeed 2: the pull-out takes half a second.
        Soldier.ChangeWeapon();
        // Half a second of switching means it is still switching at 0.4 and has finished by 0.6.
        UnityPlayer.Run(0.4f);
        Assert.True(Data.IsSwitchingWeapon);
        UnityPlayer.Run(0.2f);
        Assert.False(Data.IsSwitchingWeapon);
        Assert.True(Data.HasDoneInitialWeaponPullOut);

        // FireSpeed 2: two shots a second. UpdateAIActions sets the cooldown flag.
        int Ammo = Data.AmmoRemaining;
        // Two shots a second gives a 0.5 s cooldown, so the flag is still set at 0.4 and cleared
        // by 0.6. The muzzle flash is already off at 0.4.
        Data.IsWaitingOnWeaponCooldown = true;
        Soldier.FireWeapon(false);
        Assert.Equal(Ammo - 1, Data.AmmoRemaining);
        Assert.True(Data.WeaponMuzzleFlash.Flash.activeSelf);
        Assert.NotNull(UnityPlayer.FindAny("Tracer(Clone)"));
        UnityPlayer.Run(0.4f);
        Assert.False(Data.WeaponMuzzleFlash.Flash.activeSelf);
        Assert.True(Data.IsWaitingOnWeaponCooldown);
        UnityPlayer.Run(0.2f);
        Assert.False(Data.IsWaitingOnWeaponCooldown);

        // ReloadSpeed 1: a second, then a full clip.
        Soldier.ReloadWeapon();
        // The one-second reload is unfinished at 0.9 and done by 1.1.
        UnityPlayer.Run(0.9f);
        Assert.True(Data.IsReloading);
        UnityPlayer.Run(0.2f);
        Assert.False(Data.IsReloading);
        Assert.Equal(Data.AmmoPerClip, Data.AmmoRemaining);
    }

    [Fact]
    public void HidingInALaterSectionUsesTheSoldiersOwnHidePos()
    {
        Host.Build(DataPath);
        LevelManager Levels = LevelManager.Instance;
        LevelEventManager Events = LevelEventManager.Instance;
        LevelEventData Level = Levels.LevelData[Levels.CurrentLevel];

        // Play the second checkpoint section.
        int First = Level.PlayerCameraData.FindIndex(Wave => Wave.IsCheckpoint) + 1;
        SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].HighestWaveReached = First;
        Levels.LevelRespawn(false, false, false);

        // Find returns null when no such spawn exists, and then reading WaveID throws.
        Events.CurrentWave = Level.EnemySpawnData.Find(Spawn => Spawn.WaveID >= First && !Spawn.IsVehicle && Spawn.HidePos != null).WaveID;
        // With the defaults the ids index CurrentLevelSoldiers, while with false, false they index
        // EnemySpawnData. The NotEqual check proves the two differ, which is why each list is used
        // with its own collection below.
        List<int> Ids = Events.GetActiveAI(Events.CurrentWave);
        List<int> SpawnIds = Events.GetActiveAI(Events.CurrentWave, false, false);
        int i = SpawnIds.FindIndex(Id => Level.EnemySpawnData[Id].HidePos != null);
        Assert.NotEqual(Ids[i], SpawnIds[i]);

        SoldierHandler Soldier = SoldierManager.Instance.CurrentLevelSoldiers[Ids[i]].GetComponent<SoldierHandler>();
        SoldierHandlerData Data = Soldier.Data;
        // Marks it arrived, with a hide time long enough that the first update only puts it into
        // cover.
        Data.HasReachedDestination = true;
        Data.IsSwitchingWeapon = true;
        Data.SoldierHideTime = 100f;
        Soldier.SetPosition(Level.EnemySpawnData[SpawnIds[i]].HidePos.position, Quaternion.identity);
        Soldier.EnterCover();

        // At its hide position it crouches.
        Events.UpdateAIActions(Ids);
        Assert.True(Data.IsHiding);
        Assert.True(Data.IsCrouched);

        // Out after its hide time, back in after its show time.
        Data.SoldierHideTime = 0f;
        Events.UpdateAIActions(Ids);
        Assert.False(Data.IsHiding);
        Assert.False(Data.IsCrouched);
        Data.SoldierShowTime = 0f;
        Events.UpdateAIActions(Ids);
        Assert.True(Data.IsHiding);

        // A shot that hits reaches a player standing in the open.
        Events.IsPlayerMoving = false;
        Events.IsPlayerInCover = false;
        int Health = Events.HealthRemaining;
        Data.Tier = 10;
        Soldier.FireWeapon(true);
        Assert.Equal(Health - 1, Events.HealthRemaining);
    }

    [Fact]
    public void ShootAimsAtTheFirstLivingSoldierOfThatName()
    {
        // Game is kept so that Do can run its text commands.
        Game = Host.Build(DataPath);
        EnterWaveOne();
        List<GameObject> Soldiers = SoldierManager.Instance.CurrentLevelSoldiers;
        SoldierHandlerData First = Soldiers[0].GetComponent<SoldierHandler>().Data, Second = Soldiers[1].GetComponent<SoldierHandler>().Data;
        Do("wait 6");
        // At most 8 shots; the loop stops as soon as the first soldier dies.
        for(int i = 0; i < 8 && First.IsAlive; i++)
            Do("shoot Soldier(Clone)");
        int Health = Second.RemainingHealth;
        // The dead one stays in the scene; the wave's second is hit (once out of its cover).
        for(int i = 0; i < 4 && Second.RemainingHealth == Health; i++)
            Do("shoot Soldier(Clone)", "wait 0.5");
        Assert.Equal(Health - 1, Second.RemainingHealth);
    }
}
