/*
 * Each scene test builds the host over its own save folder and replaces level 0 with a six-wave
 * level. It then drives LevelManager through slot selection, respawn, completion and the two story
 * resets, checking wave bounds, slot fields, spawned enemies and the active screen. Build must run
 * first in each of these tests, because the managers are shared singletons it rebuilds. The last
 * test needs no scene: it samples a BezierCurve made of a straight segment followed by a bent one.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// LevelManager's sections, respawns, completion and story resets on a small level of its own,
/// and BezierCurve's points and lengths.
[Collection("Scene")]
public class LevelTests : SceneTest
{
    /// A straight path along z, one unit a point.
    static BezierCurve Line(string Name, int Segments)
    {
        BezierCurve Curve = new GameObject(Name).AddComponent<BezierCurve>();
        // A path of n cubic segments needs 3n+1 points, since neighbouring segments share an end
        // point; Segments 6 gives 19 points at z 0 to 18.
        for(int i = 0; i <= Segments * 3; i++)
            Curve.Points.Add(new Vector3(0f, 0f, i));
        return Curve;
    }

    /// The example scene with six waves in place of its level, checkpoints at 1 and 3 (sections 0-1,
    /// 2-3 and 4-5), and a soldier at waves 0, 2, 3 and 4 with a vehicle at 3 before wave 3's soldier.
    SaveSlotStore Build()
    {
        Host.Build(DataPath);
        LevelEventData Level = new LevelEventData { PlayerMovementBezier = Line("TestPath", 6) };
        for(int i = 0; i < 6; i++)
            Level.PlayerCameraData.Add(new LevelWaveData { OutCover = new GameObject("TestWave" + i).transform, IsCheckpoint = i == 1 || i == 3 });
        // Count is read before each Add, so only the third spawn (index 2, the first of the two at
        // wave 3) is a vehicle.
        foreach(int Wave in new[] { 0, 2, 3, 3, 4 })
            Level.EnemySpawnData.Add(new LevelEnemySpawnData { WaveID = Wave, Bezier = Line("TestEnemy", 1), TotalAmmoPerClip = 6, IsVehicle = Level.EnemySpawnData.Count == 2 });
        // Level 0 is replaced after Host.Build, so OnSlotSelected plays this level.
        LevelManager.Instance.LevelData[0] = Level;
        // Tests change this slot before selecting it, to choose where play resumes.
        return SaveDataManager.Instance.SlotData[0];
    }

    /// <summary>
    /// Reached 2 falls after checkpoint 1, giving section 1 (waves 2 to 3) and that section's
    /// spawns in order: wave 2's soldier, the vehicle, then wave 3's soldier, which gives "SVS".
    /// </summary>
    [Theory]
    [InlineData(0, 0, 0, 1, "S")]
    [InlineData(2, 1, 2, 3, "SVS")]
    [InlineData(4, 2, 4, 5, "S")]
    public void ASlotPlaysTheSectionAfterItsLastCheckpoint(int Reached, int Section, int Min, int Max, string Enemies)
    {
        SaveSlotStore Slot = Build();
        Slot.HighestWaveReached = Reached;
        LevelManager Levels = LevelManager.Instance;

        Levels.OnSlotSelected(false);

        Assert.Equal(new[] { Section, Min, Max }, new[] { Levels.ActiveCheckpointSection, Levels.ActiveMinWaveID, Levels.ActiveMaxWaveID });
        // Each spawned enemy becomes one letter, in spawn order.
        Assert.Equal(Enemies, string.Concat(SoldierManager.Instance.CurrentLevelSoldiers.Select(S => S.GetComponent<SoldierHandler>().Data.IsVehicle ? "V" : "S")));
        Assert.Equal(Min, LevelEventManager.Instance.CurrentWave);
        Assert.Equal(300f, LevelEventManager.Instance.RemainingLevelTime);
        Assert.True(Levels.IsInLevel);
        Assert.False(Slot.IsEmptySave);
        Assert.True(ScreenManager.Instance.IsScreenActive(ScreenManager.ScreenType.Ingame));
    }

    [Fact]
    public void ARespawnUsesACreditAndPlaysTheSectionAgain()
    {
        SaveSlotStore Slot = Build();
        Slot.HighestWaveReached = 2;
        Slot.RemainingCredits = 2;
        LevelManager.Instance.OnSlotSelected(false);
        // The wave is moved past the section's start, so the rewind to wave 2 is visible.
        LevelEventManager.Instance.CurrentWave = 3;
        WarehouseDoorHandler Door = LevelEventManager.Instance.WarehouseDoor;
        Vector3 Shut = Door.transform.position;
        // The door is left half open; after the respawn and one frame its height must be back
        // within half a unit of shut.
        Door.OpenPercent = 0.5f;

        LevelManager.Instance.LevelRespawn(true, false, false);
        // The door starts from shut again (wave 2 opens it anew).
        UnityPlayer.Frame();
        Assert.InRange(Door.transform.position.y, Shut.y, Shut.y + 0.5f);

        Assert.Equal(1, Slot.RemainingCredits);
        Assert.Equal(2, LevelEventManager.Instance.CurrentWave);
        // The section's three spawns (waves 2, 3 and 3) are placed again.
        Assert.Equal(3, SoldierManager.Instance.CurrentLevelSoldiers.Count);
    }

    [Fact]
    public void TheEndAddsACompletionAndStartsTheStoryOver()
    {
        SaveSlotStore Slot = Build();
        Slot.HighestWaveReached = 4;
        Slot.TotalCompletions = 1;
        Slot.RemainingCredits = 2;
        LevelManager.Instance.OnSlotSelected(false);

        LevelManager.Instance.LevelComplete();

        // Completions go from 1 to 2 and the story returns to wave 0, while credits stay at 2.
        Assert.Equal(new[] { 2, 0, 2 }, new[] { Slot.TotalCompletions, Slot.HighestWaveReached, Slot.RemainingCredits });
        Assert.False(LevelManager.Instance.IsInLevel);
        Assert.Empty(SoldierManager.Instance.CurrentLevelSoldiers);
        Assert.True(ScreenManager.Instance.IsScreenActive(ScreenManager.ScreenType.GameComplete));
    }

    [Fact]
    public void ANewGameOrAConfirmedRestartStartsAUsedSlotOver()
    {
        SaveSlotStore Slot = Build();
        Slot.IsEmptySave = false;
        Slot.HighestWaveReached = 4;
        Slot.TotalCompletions = 1;
        Slot.RemainingCredits = 2;
        // New-game mode on a slot that is not empty resets only the story: waves go to 0, and
        // completions and credits are kept.
        GameManager.Instance.IsInNewGameMode = true;

        LevelManager.Instance.OnSlotSelected(false);

        Assert.Equal(new[] { 0, 0, 1, 2 }, new[] { Slot.HighestWaveReached, LevelManager.Instance.ActiveMinWaveID, Slot.TotalCompletions, Slot.RemainingCredits });

        Slot.HighestWaveReached = 4;
        // Denying the reset leaves progress as it was.
        LevelManager.Instance.DenySaveReset();
        Assert.Equal(4, Slot.HighestWaveReached);

        LevelManager.Instance.ConfirmStoryOnlySaveReset();
        Assert.Equal(new[] { 0, 0, 1, 2 }, new[] { Slot.HighestWaveReached, LevelManager.Instance.ActiveMinWaveID, Slot.TotalCompletions, Slot.RemainingCredits });
    }

    [Fact]
    public void ACurveRunsThroughItsPointsAndIsWalkedAtAnEvenPace()
    {
        UnityPlayer.Reset();
        // This gives four points at z 0 to 3, so segment 0 is a straight line of length 3.
        BezierCurve Curve = Line("Curve", 1);
        // Segment 1 runs from (0,0,3) to (6,0,3) with both handles at its start: x = 6t³.
        Curve.Points.AddRange(new[] { new Vector3(0f, 0f, 3f), new Vector3(0f, 0f, 3f), new Vector3(6f, 0f, 3f) });

        // With false the parameter is taken raw, so t 0.5 on evenly spaced points lands at z 1.5.
        Assert.Equal(new Vector3(0f, 0f, 1.5f), Curve.GetPoint(0.5f, 0, false));
        Assert.Equal(new Vector3(0f, 0f, 3f), Curve.GetPoint(1f, 0));
        // Raw t 0.5 gives x = 6·0.125 = 0.75.
        Assert.Equal(0.75f, Curve.GetPoint(0.5f, 1, false).x, 3);
        // By default the curve is walked at an even pace, so the halfway point is at half of
        // segment 1's length of 6, which is x 3.
        Assert.Equal(3f, Curve.GetPoint(0.5f, 1).x, 3);
        Assert.Equal(3f, Curve.GetLength(0, 5), 3);
        // Segment 1 runs straight along x from 0 to 6, so fifty samples measure its length as 6.
        Assert.Equal(6f, Curve.GetLength(1, 50), 3);
        // The direction is a rotation: applied to forward, it points along +x, the way segment 1
        // runs.
        Assert.True(Vector3.Distance(Vector3.right, Curve.GetDirection(0.5f, 1) * Vector3.forward) < 0.001f);
    }
}
