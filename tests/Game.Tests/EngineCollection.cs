using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The engine stand-in is one static world, so tests that run frames take turns.
    /// </summary>
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection
    {
    }
}
