/*
 * Makes the ball spin as if rolling, easing its angular velocity toward a target built from its
 * horizontal velocity.
 */
using UnityEngine;

public class BallRotation : MonoBehaviour
{
    private Rigidbody Pr_Rigidbody { get; set; }

    private void Awake()
    {
        Pr_Rigidbody = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        //Set angular velocty

        Vector3 vrlAngularVelocity;
        // Velocity x=2 gives a target of (0,0,-10).
        vrlAngularVelocity = new Vector3(Pr_Rigidbody.velocity.z, 0, -(Pr_Rigidbody.velocity.x)) * 5;
        Pr_Rigidbody.angularVelocity = Vector3.Lerp(Pr_Rigidbody.angularVelocity, vrlAngularVelocity, 2f * Time.deltaTime);
    }
}
