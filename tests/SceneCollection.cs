using System;
using System.IO;
using UnityEngine;
using Xunit;

/// The scene lives in static engine state, so tests that build it run one at a time: mark each such
/// class [Collection("Scene")].
[CollectionDefinition("Scene", DisableParallelization = true)]
public class SceneCollection
{
}

/// A test of the scene: its own save folder, removed after it, and no script may have thrown (the
/// player logs and swallows what a script throws; a scene field left empty would throw).
public abstract class SceneTest : IDisposable
{
    protected readonly string DataPath = Directory.CreateTempSubdirectory("Scene").FullName;
    protected Host Game;

    /// The Google Play stand-in keeps its file in this test's folder too.
    protected SceneTest()
    {
        GooglePlayGames.PlayGamesPlatform.StorePath = Path.Combine(DataPath, "GooglePlayGames", "service.json");
    }

    /// Runs the commands and returns the screen after the last.
    protected string Do(params string[] Commands)
    {
        string Screen = null;
        foreach(string Command in Commands)
            Screen = Game.Command(Command);
        return Screen;
    }

    /// The welcome closed, slot 0 played from wave 1 (its cutscene seen), its talk closed.
    protected void EnterWaveOne()
    {
        Do("tap MessagePopupYesButton");
        SaveSlotStore Slot = SaveDataManager.Instance.SlotData[0];
        (Slot.HighestWaveReached, Slot.LastCutscene) = (1, 1);
        Do("tap MenuStart", "tap MessagePopupYesButton");
    }

    protected static bool IsPlaying(string Sound)
    {
        return SoundManager.Instance.PlaySoundList[SoundManager.Instance.GetSoundIdByRefName(Sound)].Source.isPlaying;
    }

    public void Dispose()
    {
        Directory.Delete(DataPath, true);
        Assert.Empty(UnityPlayer.Exceptions);
    }
}
