/*
 * On entering its Animator state, tells the InGameIntroSlidesController on the same GameObject
 * that the intro animation has reached it.
 */
using UnityEngine;

public class IntroScreenAnimationComplete : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponent<InGameIntroSlidesController>().OnIntroAnimation();
    }
}
