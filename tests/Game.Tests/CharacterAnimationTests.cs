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
	}
}
