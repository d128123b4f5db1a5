using UnityEngine;

/** Drives the characters' Animator controllers: each state animation is a bool parameter named after its
 *  CharacterStateAnimation, each blend tree is picked by a float parameter named after its AnimationWeightParameters
 *  value plus "Weight", where an animation's threshold is its enum value (-1, the INVALID value, means none), and each
 *  AnimationSet is an Animator layer. */
public static class AnimationManager
{
	private const string WEIGHT_PARAMETER_SUFFIX = "Weight";

	public static float GetAnimationBlendTreeWeight(ActionAnimation animation)
	{
		return (int)animation;
	}

	public static float GetAnimationBlendTreeWeight(SitActionAnimation animation)
	{
		return (int)animation;
	}

	public static float GetAnimationBlendTreeWeight(NickSitActionAnimation animation)
	{
		return (int)animation;
	}

	public static float GetAnimationBlendTreeWeight(PropActionAnimaton animation)
	{
		return (int)animation;
	}

	public static float GetAnimationBlendTreeWeight(IdleActionAnimation animation)
	{
		return (int)animation;
	}

	public static string GetAnimationParameterByType(CharacterStateAnimation characterStateAnimation)
	{
		return characterStateAnimation.ToString();
	}

	public static void ToggleAnimationParameter(Animator animator, CharacterStateAnimation characterStateAnimation, bool enabled)
	{
		animator.SetBool(GetAnimationParameterByType(characterStateAnimation), enabled);
	}

	public static bool GetAnimationParameter(Animator animator, CharacterStateAnimation characterStateAnimation)
	{
		return animator.GetBool(GetAnimationParameterByType(characterStateAnimation));
	}

	public static float GetParameterWeight(Animator animator, string parameterName)
	{
		return animator.GetFloat(parameterName);
	}

	public static float GetParameterWeight(Animator animator, AnimationWeightParameters weightParameter)
	{
		return animator.GetFloat(weightParameter.ToString() + WEIGHT_PARAMETER_SUFFIX);
	}

	public static void SetParameterWeight(Animator animator, AnimationWeightParameters weightParameter, float weight)
	{
		animator.SetFloat(weightParameter.ToString() + WEIGHT_PARAMETER_SUFFIX, weight);
	}

	public static IdleActionAnimation GetRandomIdleActionAnimation()
	{
		return (IdleActionAnimation)Random.Range(0, (int)IdleActionAnimation.NUM_ANIMATIONS);
	}

	public static bool IsCurrentAnimationState(Animator animator, string stateName, int layerIndex)
	{
		return animator.GetCurrentAnimatorStateInfo(layerIndex).IsName(stateName);
	}

	public static Transform SearchHierarchyForBone(Transform current, string boneName)
	{
		if (current.name == boneName)
		{
			return current;
		}

		foreach (Transform child in current)
		{
			Transform found = SearchHierarchyForBone(child, boneName);
			if (found != null)
			{
				return found;
			}
		}

		return null;
	}

	/** Plays the character's animations from the layer of this set: that layer gets full weight, the other set layers none. */
	public static void SetAnimationLayer(Character character, AnimationSet animationSet)
	{
		character.AnimationLayerIndex = (int)animationSet;

		Animator animator = character.GetComponent<Animator>();
		if (animator == null)
		{
			return;
		}

		for (int layer = 1; layer <= (int)AnimationSet.GameOver; ++layer)
		{
			animator.SetLayerWeight(layer, layer == (int)animationSet ? 1.0f : 0.0f);
		}
	}
}
