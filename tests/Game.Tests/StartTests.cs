using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class StartTests
    {
        [Fact]
        public void FirstSceneAsksForLogo()
        {
            EngineLoop.Reset();
            UnityPlayer.Start();
            EngineLoop.RunFrames(2);
            Assert.Equal(new[] { UnityPlayer.FirstSceneName, "Logo" }, EngineLoop.LoadedLevels);
        }
    }
}
