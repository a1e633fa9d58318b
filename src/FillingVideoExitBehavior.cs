/*
 * Tells VideoPromoteManager the filling is done when the state exits.
 */
using UnityEngine;

public class FillingVideoExitBehavior : StateMachineBehaviour {
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		VideoPromoteManager.FillingDone();
	}
}
