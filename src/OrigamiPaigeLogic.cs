/*
 * Switches Paige between her normal form and a shorter form by changing the box collider's height.
 * Update starts a toggle on the Y button or on releasing Q. Going small only plays the Transform
 * animation; PaigeActualTransform, which is public and not called here, does the shrink. Going
 * back checks the space above her first and cancels if it is blocked.
 */
using UnityEngine;

public class OrigamiPaigeLogic : MonoBehaviour
{
    BoxCollider myCollider;
    Transform globalObj;

    /// <summary>
    /// Height used in the normal form, and also the height of the clearance box checked before
    /// growing back.
    /// </summary>
    public float DefColliderSize = 2.5f;
    public float OrigamiColliderSize = 1;

	private void Start()
	{
        globalObj = GameObject.Find("GlobalScripts").transform;
        myCollider = GetComponent<BoxCollider>();
	}

	// Update is called once per frame
	void Update()
    {
        if (PlayerStatusManager.CanTransform() && PlayerStatusManager.HasBook)
        {
            // Q acts on release (GetKeyUp), while the Y button acts on press.
            if (Input.GetButtonDown("YButton") || Input.GetKeyUp(KeyCode.Q))
            {
                PaigeTransform();
            }
        }
    }

    public void PaigeActualTransform (bool bunnerTransform = false)
    {
        PlayerStaticFuntions.Self.PlayTransformParticles();
        // Only the collider's height changes; width and depth keep their values.
        myCollider.size = new Vector3(myCollider.size.x, OrigamiColliderSize, myCollider.size.z);
        PlayerStatusManager.Transformed = true;
        PlayerAnimationLogic.Self.SetFacing(PlayerAnimationLogic.CurrentFacing);
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Idle);
        globalObj.GetComponent<SoundManager>().PlaySFX("PaigeTransform", 1.75f);

        // On a normal transform the gate reopens; on the other path Paige is set running right and
        // the gate is left as it was.
        if (!bunnerTransform)
        {
            PlayerAnimationLogic.CanChangeState = true;
        }
        else
        {
            PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Run);
            PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Right);
        }
    }


    public void PaigeTransform ()
    {
        if (!PlayerStatusManager.Transformed)
        {
            // The gate is closed so the Transform animation plays out; it is reopened in
            // PaigeActualTransform.
            PlayerAnimationLogic.CanChangeState = false;
            PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Transform);
        }
        else {
            // The box is centred 1.5 above Paige and shrunk by 0.2 on each half extent. With
            // DefColliderSize 2.5 it spans y+0.45 to y+2.55, and a surface that only touches the
            // edge is not counted.
            Collider[] hitSomething = Physics.OverlapBox(new Vector3(transform.position.x, transform.position.y + 1.5f, transform.position.z), new Vector3(myCollider.size.x / 2 - 0.2f, DefColliderSize / 2 - 0.2f, myCollider.size.z / 2 - 0.2f), Quaternion.identity);


            if (hitSomething.Length > 0)
            {

                foreach (Collider item in hitSomething)
                {
                    // Any collider other than floor, player or event colliders blocks the change,
                    // and the method returns with nothing changed.
                    if (item.tag != "Floor" && item.tag != "Player" && item.tag!="EventCollider")
                    {
                        Debug.Log(item.name);
                        return;
                    }
                }
            }
            
            PlayerStaticFuntions.Self.PlayTransformParticles();
            // Paige is raised one unit before the collider grows back to DefColliderSize.
            transform.position += new Vector3(0, 1, 0);
            myCollider.size = new Vector3(myCollider.size.x, DefColliderSize, myCollider.size.z);
            PlayerStatusManager.Transformed = false;
            PlayerAnimationLogic.Self.SetFacing(PlayerAnimationLogic.CurrentFacing);
            PlayerAnimationLogic.CanChangeState = true;
            PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Idle);
        }
        return;
        
    }

}
