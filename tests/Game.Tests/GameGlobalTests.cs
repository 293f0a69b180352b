using System;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class GameGlobalTests
    {
        [Fact]
        public void FightingAndBattleRaiseTheirEvents()
        {
            int fighting = 0, started = 0;
            bool? ended = null;
            Action onFighting = () => fighting++;
            Action onStart = () => started++;
            Action<bool> onEnd = win => ended = win;
            GameGlobal.m_bFighting = false;
            GameGlobal.OnChangeFighting += onFighting;
            GameGlobal.OnStartBattleEvent += onStart;
            GameGlobal.OnEndBattleEvent += onEnd;
            try
            {
                GameGlobal.m_bFighting = true;
                GameGlobal.m_bFighting = true;
                Assert.Equal(1, fighting);

                GameGlobal.OnStartBattle();
                Assert.True(GameGlobal.m_bIsBattling);
                Assert.Equal(1, started);

                GameGlobal.OnEndBattle(true);
                Assert.False(GameGlobal.m_bIsBattling);
                Assert.Equal(true, ended);
            }
            finally
            {
                GameGlobal.OnChangeFighting -= onFighting;
                GameGlobal.OnStartBattleEvent -= onStart;
                GameGlobal.OnEndBattleEvent -= onEnd;
                GameGlobal.m_bFighting = false;
            }
        }
    }
}
