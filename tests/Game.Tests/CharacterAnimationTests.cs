/*
 * Checks Character's animation calls against an Animator on bare game objects built in the test,
 * without loading a level. The first test switches the animation layer through AnimationManager,
 * then reads the layer weights and which custom animation is playing. The second sets a default
 * animation from a blend-tree weight and checks that it returns after a state change. It also
 * makes a nearby follower play its talking animation. EngineHost.Step advances one frame between
 * set-up and checks.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CharacterAnimationTests : GameTest
	{
		[Fact]
		public void AnAnimationSetSwitchesLayersAndACustomAnimationIsKnownByItsBlendWeight()
		{
			var jamal = new GameObject("Jamal");
			Animator animator = jamal.AddComponent<Animator>();
			Character character = jamal.AddComponent<Character>();
			EngineHost.Step();

			AnimationManager.SetAnimationLayer(character, AnimationSet.GameOver);
			Assert.Equal((int)AnimationSet.GameOver, character.AnimationLayerIndex);
			Assert.Equal(1f, animator.GetLayerWeight((int)AnimationSet.GameOver));
			Assert.Equal(0f, animator.GetLayerWeight((int)AnimationSet.Sit));

			character.PlayImmediateCustomAnimationOnce(ActionAnimation.Anguish);
			Assert.True(character.IsPlayingCustomAnimation(ActionAnimation.Anguish));
			Assert.False(character.IsPlayingCustomAnimation(ActionAnimation.Cellphone));
			character.StopCustomAnimation();
			Assert.False(character.IsPlayingCustomAnimation());
		}

		static Character Place(string name, Vector3 position)
		{
			var npc = new GameObject(name);
			npc.transform.position = position;
			npc.AddComponent<Animator>();
			npc.AddComponent<UnityEngine.AI.NavMeshAgent>();
			return npc.AddComponent<Character>();
		}

		[Fact]
		public void TheDefaultLoopStartsAndComesBackAfterAnotherStateAndAFollowerCloseByKeepsTalking()
		{
			Character courier = Place("Courier", Vector3.zero);
			// Jordan stands 1 unit from the courier.
			Character jordan = Place("Jordan", new Vector3(1, 0, 0));
			EngineHost.Step();

			// The default animation is given as the blend-tree weight of Packing, and
			// IsPlayingCustomAnimation(Packing) recognises it by that weight.
			courier.SetDefaultAnimation(AnimationManager.GetAnimationBlendTreeWeight(ActionAnimation.Packing));
			courier.PlayDefaultAnimation();
			EngineHost.Step();
			Assert.True(courier.IsPlayingCustomAnimation(ActionAnimation.Packing));
			// Going to Idle and straight back must bring the default loop back.
			courier.SetCharacterState(CharacterState.Idle);
			courier.ChangeCharacterStateBack();
			EngineHost.Step();
			Assert.True(courier.IsPlayingCustomAnimation(ActionAnimation.Packing));

			jordan.followingCharacter = courier;
			jordan.PlayTalkingAnimation();
			// Two frames pass before the talking animation is checked.
			EngineHost.Step();
			EngineHost.Step();
			Assert.True(jordan.IsPlayingTalkingAnimation());
		}
	}
}
