using UnityEngine;

/// <summary>
/// Drives its particle system by real time while the game is paused, so the effect keeps animating
/// when Time.timeScale is near zero.
/// </summary>
public class TimeScaleIndependentParticleSystem : MonoBehaviour
{
    float vrcPreviousTimeSinceStartup;
    float vrcDeltaTime;

	void Awake () 
    {
        this.vrcPreviousTimeSinceStartup = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
    void Update()
    {
        if ( Time.timeScale < 0.01f )
        {
            // ...update my custom clock...
            float now = Time.realtimeSinceStartup;
            this.vrcDeltaTime = now - this.vrcPreviousTimeSinceStartup;
            // Clamped at zero so a backwards real-time reading never simulates a negative step.
            this.vrcDeltaTime = Mathf.Max( this.vrcDeltaTime, 0.0f );
            this.vrcPreviousTimeSinceStartup = now;

            // ...and manually update the particle system.
            ParticleSystem vrlParticleSystem = this.GetComponent< ParticleSystem >();
            if ( vrlParticleSystem != null )
            {
                // Not restarting keeps the effect continuous; each call advances only by the real
                // time since the previous frame.
                vrlParticleSystem.Simulate( this.vrcDeltaTime, false, false );
            }
        }
        else
        {
            this.vrcPreviousTimeSinceStartup = Time.realtimeSinceStartup;
        }
    }

    public float GetDeltaTime()
    {
        return this.vrcDeltaTime;
    }
}
