/*
 * Each call to NewScene resets the engine and adds fresh managers over the same save folder, so a
 * second call reads back what the first one wrote, as a restart would. The tests check that every
 * store kind survives this, including thumbnails only when they are pending and store items only
 * after quit. They also check a new slot's defaults, the music volume reapplied on resume, and the
 * armory flag set on the active slot.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// Save data: the stores kept across a restart, the two joins and a new slot's defaults.
[Collection("Scene")]
public class SaveDataTests : SceneTest
{
    /// A new scene (as a restart of the game) over the same save folder.
    SaveDataManager NewScene()
    {
        UnityPlayer.Reset();
        // The data path is set before the scene loads, so saves go to and come from this test's
        // folder.
        Application.persistentDataPath = DataPath;
        GameObject Managers = new GameObject("Managers");
        Managers.AddComponent<SaveDataManager>();
        Managers.AddComponent<GameManager>();
        Managers.AddComponent<ScreenManager>();
        Managers.AddComponent<GoogleAnalytics>();
        // A fresh mixer is used each time, so the volume read in the music test comes from what
        // the new scene applied.
        Managers.AddComponent<SoundManager>().MainAudioMixer = new AudioMixer();
        UnityPlayer.LoadScene();
        return SaveDataManager.Instance;
    }

    [Fact]
    public void StoresSurviveANewManager()
    {
        SaveDataManager Saves = NewScene();
        Saves.SettingsData.QualityLevel = GameManager.QualityModes.Low;
        Saves.GlobalData.TotalMoney = 1234;
        Saves.GlobalData.DoesOwnWeapon[8] = true;
        Saves.SlotData[5].IsEmptySave = false;
        Saves.SlotData[5].BestTime[2] = 42.5f;
        Saves.SlotThumbnailData[1].SaveFileScreenshot = new byte[] { 1, 2, 3 };
        Saves.SlotThumbnailData[1].IsPendingSave = true;
        Saves.SlotThumbnailData[2].SaveFileScreenshot = new byte[] { 9 };
        Saves.IABInventory.Add(new CachedIABInventory("3_credits", "Three credits", "$0.99"));
        // Every SaveDataTypes value is written once.
        foreach(SaveDataManager.SaveDataTypes Type in Enum.GetValues(typeof(SaveDataManager.SaveDataTypes)))
            Saves.SaveSingle(Type);
        // A pending thumbnail is written once, then no longer pending.
        Assert.False(Saves.SlotThumbnailData[1].IsPendingSave);
        // The cached store items are written when the app quits.
        Application.Quit();

        Saves = NewScene();
        Assert.Equal(GameManager.QualityModes.Low, Saves.SettingsData.QualityLevel);
        Assert.Equal(1234, Saves.GlobalData.TotalMoney);
        Assert.True(Saves.GlobalData.DoesOwnWeapon[8]);
        Assert.False(Saves.SlotData[5].IsEmptySave);
        Assert.Equal(42.5f, Saves.SlotData[5].BestTime[2]);
        Assert.Equal(new byte[] { 1, 2, 3 }, Saves.SlotThumbnailData[1].SaveFileScreenshot);
        // A thumbnail not marked pending is not written.
        Assert.Null(Saves.SlotThumbnailData[2].SaveFileScreenshot);
        // The store item must come back as the only one and keep its product id.
        Assert.True(Assert.Single(Saves.IABInventory).IsProductID("3_credits"));
        Assert.Equal("$0.99", Saves.IABInventory[0].FormattedPrice);
    }

    [Fact]
    public void ANewSlotIsEmptyWithNoCutsceneSeenAndNoBestTimes()
    {
        SaveSlotStore Slot = NewScene().SlotData[0];

        Assert.True(Slot.IsEmptySave);
        Assert.Equal(0, Slot.HighestWaveReached);
        Assert.Equal(-1, Slot.LastCutscene);
        // One per checkpoint section; any time beats an unset one.
        Assert.Equal(6, Slot.BestTime.Length);
        Assert.All(Slot.BestTime, Best => Assert.Equal(float.MaxValue, Best));
        // There are nine weapon flags, so index 8, set in the first test, is the last one.
        Assert.Equal(9, SaveDataManager.Instance.GlobalData.DoesOwnWeapon.Length);
    }

    [Fact]
    public void MusicComesBackOnResumeAtTheSavedVolume()
    {
        NewScene();
        // SetMusicVolume is given these sprites; a script that threw would fail the test in
        // Dispose.
        GameManager.Instance.MusicEnabledButton = new GameObject().AddComponent<UISprite>();
        GameManager.Instance.MusicDisabledButton = new GameObject().AddComponent<UISprite>();
        GameManager.Instance.SetMusicVolume(0f);

        // A new scene drops the mixer, so the -80 read afterwards must come from the saved
        // setting.
        NewScene();
        GameManager.Instance.SetPauseState(false, true);
        SoundManager.Instance.MainAudioMixer.GetFloat("MusicVolume", out float Volume);
        // Volume 0 gives -80 dB and 0.5 gives -40 dB; both points fit -80 + 80 × volume.
        Assert.Equal(-80f, Volume);

        // The setting is changed in memory only, and resuming reads it again.
        SaveDataManager.Instance.SettingsData.SoundMusicVolume = 0.5f;
        GameManager.Instance.SetPauseState(false, true);
        SoundManager.Instance.MainAudioMixer.GetFloat("MusicVolume", out Volume);
        Assert.Equal(-40f, Volume);
    }

    [Fact]
    public void OpeningTheArmoryMarksItViewedForTheActiveSlot()
    {
        NewScene();
        GameManager.Instance.ActiveSaveFile = 3;

        GameManager.Instance.OpenArmory();

        Assert.True(SaveDataManager.Instance.SlotData[3].HasViewedArmory);
        // Only the active slot, 3, is marked; slot 0 stays unviewed.
        Assert.False(SaveDataManager.Instance.SlotData[0].HasViewedArmory);
    }
}
