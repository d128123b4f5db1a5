/*
 * Tests the game's action components frame by frame on the engine host: a chain made of a
 * half-second delay and a hide action, a looping animation tied to a character spawner, and
 * trigger volumes limited to one activation. Each test builds its objects and calls
 * EngineHost.Step once before any Execute. It then advances time with EngineHost.Run and checks
 * IsFinished and the visible effects between runs. The crate field is what the chain's hide action
 * turns off, so its activeSelf shows whether the chain has reached its second action.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GameActionTests : GameTest
	{
		/// <summary>
		/// Starts active; in the chain tests only the hide action turns it off, and the first test
		/// turns it back on itself before the second run.
		/// </summary>
		GameObject m_crate = new GameObject("Crate");

		/// <summary>
		/// The delay goes into toExecute before the hide, so a blocking delay holds the hide back
		/// until its 0.5 s have passed. The Step before returning lets the new components start up
		/// before a test calls Execute, and the out parameter hands back the delay so a test can
		/// check it directly.
		/// </summary>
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
			// 0.3 s is short of the 0.5 s delay, so the crate is still shown; after the second 0.3
			// s (0.6 s in all) the hide has run and the chain is done.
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
			// Right after Execute the crate is still shown, because the blocking delay runs first
			// again.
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
			// With a non-blocking delay the hide runs within Execute itself. The chain still
			// counts as unfinished at 0.3 s and finishes only with the delay at 0.6 s.
			Assert.False(m_crate.activeSelf);
			EngineHost.Run(0.3f);
			Assert.False(chain.IsFinished());
			EngineHost.Run(0.3f);
			Assert.True(delay.IsFinished());
			Assert.True(chain.IsFinished());
		}

		[Fact]
		public void ATimedLoopStopsAfterItsTimeAndAColliderActionForACharacterNotYetSpawnedStillFinishes()
		{
			// The character is handed to the spawner only after the collider action has run, so
			// that action runs with no character at all and must still report finished.
			var jordan = new GameObject("Jordan");
			jordan.AddComponent<Animator>();
			Character character = jordan.AddComponent<Character>();
			SpawnCharacter spawner = Spawn<SpawnCharacter>("Jordan Spawn");
			GameActionSetColliderActive ghost = Spawn<GameActionSetColliderActive>("Jordan Not Clickable");
			ghost.m_characterSpawner = spawner;
			GameActionPlayAnimation call = Spawn<GameActionPlayAnimation>("Jordan Calls");
			call.spawnerOfCharacterToAnimate = spawner;
			call.m_animationToPlay = ActionAnimation.Cellphone;
			call.looping = true;
			// Loops for one second: at 0.5 s the cellphone animation plays, and by 1.5 s in all it
			// has stopped and the action is finished.
			call.timeToLoopFor = 1;
			EngineHost.Step();

			ghost.Execute();
			Assert.True(ghost.IsFinished());
			spawner.setCharacter(character);
			call.Execute();
			EngineHost.Run(0.5f);
			Assert.True(character.IsPlayingCustomAnimation(ActionAnimation.Cellphone));
			Assert.False(call.IsFinished());
			EngineHost.Run(1f);
			Assert.False(character.IsPlayingCustomAnimation());
			Assert.True(call.IsFinished());
		}

		/// <summary>
		/// A trigger box named after the action type. The volumes are placed 10 units apart so that
		/// no volume overlaps another.
		/// </summary>
		static T Volume<T>(Vector3 position) where T : GameAction
		{
			BoxCollider box = Spawn<BoxCollider>(typeof(T).Name);
			box.isTrigger = true;
			box.transform.position = position;
			return box.gameObject.AddComponent<T>();
		}

		/// <summary>
		/// Put into a trigger's toExecute list so the trigger can finish only after this
		/// half-second wait; the test runs 1 s to cover it.
		/// </summary>
		static GameActionDelay Moment(GameObject holder)
		{
			GameActionDelay moment = holder.AddComponent<GameActionDelay>();
			moment.secondsToWait = 0.5;
			return moment;
		}

		[Fact]
		public void ATriggerFinishesWithTheActionsOfItsLastEntryOrExitAndTurnsOffHoweverManyStayInIt()
		{
			// The visitor starts inside the exit volume at x = 10 and is moved to the origin, so
			// it leaves one volume and enters the other in the same frames. Two guests sit inside
			// the stay volume, yet with MaxActivations 1 its collider is expected to stop being a
			// trigger.
			GameActionOnTriggerEnter enter = Volume<GameActionOnTriggerEnter>(Vector3.zero);
			enter.MaxActivations = 1;
			enter.toExecute.Add(Moment(enter.gameObject));
			GameActionOnTriggerExit exit = Volume<GameActionOnTriggerExit>(new Vector3(10, 0, 0));
			exit.MaxActivations = 1;
			exit.toExecute.Add(Moment(exit.gameObject));
			GameActionOnTriggerStay stay = Volume<GameActionOnTriggerStay>(new Vector3(20, 0, 0));
			stay.MaxActivations = 1;
			BoxCollider visitor = Spawn<BoxCollider>("Visitor");
			visitor.transform.position = new Vector3(10, 0, 0);
			Spawn<BoxCollider>("Guest").transform.position = new Vector3(20, 0, 0);
			Spawn<BoxCollider>("Guest").transform.position = new Vector3(20, 0, 0);
			EngineHost.Step();

			visitor.transform.position = Vector3.zero;
			EngineHost.Run(1f);
			Assert.True(enter.IsFinished());
			Assert.True(exit.IsFinished());
			Assert.False(stay.GetComponent<BoxCollider>().isTrigger);
		}
	}
}
