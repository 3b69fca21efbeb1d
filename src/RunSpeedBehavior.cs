using UnityEngine;

public class RunSpeedBehavior : StateMachineBehaviour {

  // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
  override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

    // Uses only the z velocity, so the animation speed follows movement along the z axis.
    float move = PlayerStatusManager.Self.gameObject.GetComponent<Rigidbody>().velocity.z;

    if (move < 0) {
      move = -move;
    }

    // Half of the absolute z speed drives the animator's PlayerMoveSpeed; for example a velocity
    // of -6 gives 3.
    move /= 2;
    Debug.Log(move);
    animator.SetFloat("PlayerMoveSpeed", move);

  }

  
}
