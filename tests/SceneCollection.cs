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

    public void Dispose()
    {
        Directory.Delete(DataPath, true);
        Assert.Empty(UnityPlayer.Exceptions);
    }
}
