using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts, restarts and leaves the level. Checkpoint waves cut it into sections, and only the
/// section being played has its soldiers and vehicles built.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance;

    public enum PointTypes
    {
        Normal,
        PlayerPathSelection,
        PlayerTalk,
        PlayerTalkStart,
        PlayerWait,
        AutoJumpToNextPath,
        Cutscene,
        EndPoint
    }

    /// <summary>
    /// Every level; CurrentLevel is the one played.
    /// </summary>
    public List<LevelEventData> LevelData = new List<LevelEventData>();
    public int CurrentLevel;

    /// <summary>
    /// Scene objects hidden in Low quality.
    /// </summary>
    public List<GameObject> AlwaysHiddenLowQualityObjects = new List<GameObject>();

    public bool IsInLevel { get; set; }

    /// <summary>
    /// The section being played: the count of checkpoint waves before it.
    /// </summary>
    public int ActiveCheckpointSection { get; private set; }

    /// <summary>
    /// The section's waves: from the wave after the last checkpoint up to its own checkpoint wave
    /// (or the last wave).
    /// </summary>
    public int ActiveMinWaveID { get; private set; }
    public int ActiveMaxWaveID { get; private set; }

    void Awake()
    {
        Instance = Instance == null ? this : Instance;
    }

    /// <summary>
    /// Plays the active slot. In new-game mode a used slot starts its story over first.
    /// IsLevelReset tells that the caller has just run LevelCleanup with a wave reset.
    /// </summary>
    public void OnSlotSelected(bool IsLevelReset)
    {
        bool IsNewStory = GameManager.Instance.IsInNewGameMode && !SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].IsEmptySave;

        // The new game has begun: later reloads of this slot (Chapter1) keep its progress.
        GameManager.Instance.IsInNewGameMode = false;

        LevelRespawn(false, IsNewStory, IsLevelReset);
    }

    /// <summary>
    /// Plays the slot's section from its start: a respawn after a death uses a credit, ResetStory
    /// starts the story over first, and IsLevelReset skips the cleanup the caller has just done.
    /// </summary>
    public void LevelRespawn(bool UseCredit, bool ResetStory, bool IsLevelReset)
    {
        SaveSlotStore Slot = SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile];

        if(UseCredit)
            GameManager.Instance.AddCredits(-1);

        if(ResetStory)
            StartStoryOver(Slot);

        Slot.IsEmptySave = false;
        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_SlotData);

        // Clears what a death or a run out of time left, and sets the level back
        // (LevelEventManager.LevelReset) for the slot's health and helicopter.
        if(!IsLevelReset)
            LevelCleanup(true);

        // HighestWaveReached is a checkpoint wave + 1: the first wave of its section.
        List<LevelWaveData> Waves = LevelData[CurrentLevel].PlayerCameraData;

        ActiveMinWaveID = Slot.HighestWaveReached;
        ActiveMaxWaveID = ActiveMinWaveID;
        ActiveCheckpointSection = 0;

        for(int i = 0; i < ActiveMinWaveID; i++)
        {
            if(Waves[i].IsCheckpoint)
                ActiveCheckpointSection++;
        }

        while(ActiveMaxWaveID < Waves.Count - 1 && !Waves[ActiveMaxWaveID].IsCheckpoint)
            ActiveMaxWaveID++;

        // One soldier or vehicle per spawn entry of the section, in list order, as GetActiveAI
        // walks the two lists in step. Each stays hidden until its wave shows it.
        List<LevelEnemySpawnData> Spawns = LevelData[CurrentLevel].EnemySpawnData;

        for(int i = 0; i < Spawns.Count; i++)
        {
            if(Spawns[i].WaveID < ActiveMinWaveID || Spawns[i].WaveID > ActiveMaxWaveID)
                continue;

            if(Spawns[i].IsVehicle)
                SoldierManager.Instance.CreateVehicle(Spawns[i]);
            else
                SoldierManager.Instance.CreateSoldier(Spawns[i], Spawns[i].EnemyTier);

            SoldierManager.Instance.CurrentLevelSoldiers[SoldierManager.Instance.CurrentLevelSoldiers.Count - 1].SetActive(false);
        }

        // The checkpoint screen rates the time left out of 300 seconds.
        LevelEventManager.Instance.RemainingLevelTime = 300f;

        // Set before LevelEnter, as a cutscene at the section's first wave changes them again.
        CameraManager.Instance.SetCameraMode(CameraManager.CameraMode.Ingame);
        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame, true);
        IsInLevel = true;

        GameManager.Instance.SetPauseState(false, true);

        LevelEventManager.Instance.LevelEnter(ActiveMinWaveID);
    }

    /// <summary>
    /// Removes the soldiers, the boss, particles and the menu's bullet holes and leaves the level.
    /// A wave reset also sets the level back to its start; a death passes false, so its wave is
    /// still there for the death report.
    /// </summary>
    public void LevelCleanup(bool IsWaveReset)
    {
        IsInLevel = false;

        SoldierManager.Instance.RemoveAllSoldiers();

        if(BossHeliController.Instance != null)
            BossHeliController.Instance.Cleanup();

        LevelEventManager.Instance.CleanupParticles();
        UIBulletHoleManager.Instance.CleanupBulletHoles();

        // An open path prompt closes with the level, and its pause ends.
        if(PathSelectPopup.Instance.Container.activeSelf)
        {
            PathSelectPopup.Instance.Container.SetActive(false);
            GameManager.Instance.SetPauseState(false);
        }

        if(IsWaveReset)
            LevelEventManager.Instance.LevelReset();
    }

    /// <summary>
    /// After the end point's cutscene: the slot gains a completion and its story starts over for
    /// the next play.
    /// </summary>
    public void LevelComplete()
    {
        SaveSlotStore Slot = SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile];

        Slot.TotalCompletions++;
        StartStoryOver(Slot);
        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_SlotData);

        LevelCleanup(true);

        CameraManager.Instance.SetCameraMode(CameraManager.CameraMode.Menu);
        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.GameComplete, true);
    }

    /// <summary>
    /// The RestartLevel message's yes: the story starts over and plays from its first wave;
    /// completions and credits stay.
    /// </summary>
    public void ConfirmStoryOnlySaveReset()
    {
        LevelRespawn(false, true, false);
    }

    /// <summary>
    /// The RestartLevel message's no: all stays as it was.
    /// </summary>
    public void DenySaveReset()
    {
    }

    public void UpdateAlwaysHiddenLowQualityObjects()
    {
        for(int i = 0; i < AlwaysHiddenLowQualityObjects.Count; i++)
            AlwaysHiddenLowQualityObjects[i].SetActive(SaveDataManager.Instance.SettingsData.QualityLevel != GameManager.QualityModes.Low);
    }

    /// <summary>
    /// Back to the first wave as a new slot has it; completions, credits and best times stay.
    /// </summary>
    private void StartStoryOver(SaveSlotStore Slot)
    {
        Slot.HighestWaveReached = 0;
        Slot.LastHealthRemaining = 0;
        Slot.LastCutscene = -1;
        Slot.DummyHelicopterPositionX = 0f;
        Slot.DummyHelicopterPositionY = 0f;
        Slot.DummyHelicopterPositionZ = 0f;
    }
}
