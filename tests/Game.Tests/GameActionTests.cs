using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GameActionTests : GameTest
	{
		GameObject m_crate = new GameObject("Crate");

		GameActionChainActions Chain(bool delayBlocks, out GameActionDelay delay)
		{
			var holder = new GameObject("Intro");
			delay = holder.AddComponent<GameActionDelay>();
			delay.secondsToWait = 0.5;
			delay.blocking = delayBlocks;
			var hide = holder.AddComponent<GameActionHideObject>();
			hide.mObjectToHide = m_crate;
			var chain = holder.AddComponent<GameActionChainActions>();
			chain.toExecute.AddRange(new GameAction[] { delay, hide });
			EngineHost.Step();
			return chain;
		}

		[Fact]
		public void ChainWaitsForABlockingActionBeforeTheNextAndRunsAgainAfterReset()
		{
			GameActionChainActions chain = Chain(true, out _);
			chain.Execute();
			EngineHost.Run(0.3f);
			Assert.True(m_crate.activeSelf);
			Assert.False(chain.IsFinished());
			EngineHost.Run(0.3f);
			Assert.False(m_crate.activeSelf);
			Assert.True(chain.IsFinished());

			m_crate.SetActive(true);
			chain.Reset();
			Assert.False(chain.IsFinished());
			chain.Execute();
			Assert.True(m_crate.activeSelf);
			EngineHost.Run(0.6f);
			Assert.False(m_crate.activeSelf);
			Assert.True(chain.IsFinished());
		}

		[Fact]
		public void ANonBlockingActionDoesNotHoldUpTheChainButTheChainFinishesOnlyWithIt()
		{
			GameActionChainActions chain = Chain(false, out GameActionDelay delay);
			chain.Execute();
			Assert.False(m_crate.activeSelf);
			EngineHost.Run(0.3f);
			Assert.False(chain.IsFinished());
			EngineHost.Run(0.3f);
			Assert.True(delay.IsFinished());
			Assert.True(chain.IsFinished());
		}
	}
}
