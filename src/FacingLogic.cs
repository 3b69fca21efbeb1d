/*
 * Turns the player toward the movement stick each physics step and maps the resulting yaw onto a
 * left or right sprite facing. When the facing changes and animation state changes are allowed, it
 * also restarts the run animation.
 */
using UnityEngine;

public class FacingLogic : MonoBehaviour {

    [HideInInspector]
    public float yRot; 

	// Use this for initialization
	void Start () {

	}

    // Update is called once per frame
    void FixedUpdate()
    {
        if (PlayerStatusManager.CanControl() && PlayerStatusManager.CanFace())
        {
            // A 0.3 dead zone on either axis keeps the last heading when the stick is near rest.
            if (Input.GetAxis("Horizontal") > 0.3f || Input.GetAxis("Horizontal") < -0.3f || Input.GetAxis("Vertical") > 0.3f || Input.GetAxis("Vertical") < -0.3f)
            {              
                transform.forward = new Vector3(transform.localPosition.x + Input.GetAxis("Vertical"), 0, transform.localPosition.z - Input.GetAxis("Horizontal"));
            }

            yRot = transform.localRotation.eulerAngles.y;

            // Yaw in [270, 360) or [0, 90) counts as left, so 300 is left and 180 is right.
            if (yRot >= 270 || yRot < 90)
            {
                if (PlayerAnimationLogic.CurrentFacing != PaigeFacing.Left)
                {
                    PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Left);
                    if (PlayerAnimationLogic.CanChangeState)
                    {
                        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Run, 1.0f);
                    }
                }
            }
            else if (yRot >= 90 && yRot < 270 && PlayerAnimationLogic.CurrentFacing != PaigeFacing.Right)
            {
                PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Right);
                if (PlayerAnimationLogic.CanChangeState)
                {
                    PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Run, 1.0f);
                }
            }
        }
    }
}
