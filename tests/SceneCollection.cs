using Xunit;

/// The scene lives in static engine state, so tests that build it run one at a time: mark each such
/// class [Collection("Scene")].
[CollectionDefinition("Scene", DisableParallelization = true)]
public class SceneCollection
{
}
