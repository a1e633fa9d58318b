/*
 * Destroys the animated object when it leaves a state that has this behaviour.
 */
using UnityEngine;

public class DisAppearBehavior : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Destroy(animator.gameObject);
    }
}
