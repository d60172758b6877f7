/*
 * Drives a trail particle effect that follows a moving object and scales its look with that
 * object's speed. Start works out a speed range, either from the fastest and slowest action times
 * of the two team controllers or from fixed values, and subscribes to match events when both
 * controllers are set. A serve marks the game as started and plays or stops the particle systems
 * according to the global effect state. The ball touching the ground or stadium, or a game error,
 * stops them one second later. Each OnPositionChanged call turns the distance moved since the
 * previous call into a speed, normalizes it against that range, and passes it to the handler for
 * EffectType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrailShadowManager : EventsBase
{
    /// <summary>
    /// Supplies a real-time frame delta to OnPositionChanged when Time.deltaTime is zero, as it is
    /// while the time scale is zero.
    /// </summary>
    public TimeScaleIndependentParticleSystem TimeIndependentSystem;
    /// <summary>
    /// Index 0 is the main system for every effect type, and the NATURE effect also uses index 1.
    /// </summary>
    public List< ParticleSystem > ParticleSystem;

    public TeamGamePlayControllerMatch UserController;
    public TeamGamePlayControllerMatch AIController;

    public En_TrailEffectType EffectType;
    
    float vrcUserActionMinimalTime;
    float vrcUserActionMaximalTime;
    float vrcAIActionMinimalTime;
    float vrcAIActionMaximalTime;
    float vrcMaximalVelocity;
    float vrcMinimalVelocity;

    /// <summary>
    /// These distance bounds in world units are divided by the action time bounds to give the speed
    /// range.
    /// </summary>
    float vrcMaximalDistance = 18;
    float vrcMinimalDistance = 0.1f;

    bool vrcGameHasBeenStarted;

    Vector3 vrcLastSavedPosition;
    UnityEngine.Time vrcLastTime;
    Vector3 vrcPrevious = new Vector3(0, 0, 0);

	void Start () 
    {
        if ( UserController != null && AIController != null )
        {
            List< float > lplAllTimes;
            
            lplAllTimes = new List< float >();
            lplAllTimes.Add( UserController.Serve.PassValues.GetMaxTimeOnAction() );
            lplAllTimes.Add( UserController.Serve.PassValues.GetMinTimeOnAction() );

            lplAllTimes.Add( UserController.Pass.PassValues.GetMaxTimeOnAction() );
            lplAllTimes.Add( UserController.Pass.PassValues.GetMinTimeOnAction() );

            lplAllTimes.Add( UserController.Defense.PassValues.GetMaxTimeOnAction() );
            lplAllTimes.Add( UserController.Defense.PassValues.GetMinTimeOnAction() );
            
            lplAllTimes.Add( UserController.Strike.PassValues.GetMaxTimeOnAction() );
            lplAllTimes.Add( UserController.Strike.PassValues.GetMinTimeOnAction() );

            lplAllTimes.Add( AIController.Serve.PassValues.GetMaxTimeOnAction() );
            lplAllTimes.Add( AIController.Serve.PassValues.GetMinTimeOnAction() );

            lplAllTimes.Add( AIController.Pass.PassValues.GetMaxTimeOnAction() );
            lplAllTimes.Add( AIController.Pass.PassValues.GetMinTimeOnAction() );

            lplAllTimes.Add( AIController.Defense.PassValues.GetMaxTimeOnAction() );
            lplAllTimes.Add( AIController.Defense.PassValues.GetMinTimeOnAction() );
            
            lplAllTimes.Add( AIController.Strike.PassValues.GetMaxTimeOnAction() );
            lplAllTimes.Add( AIController.Strike.PassValues.GetMinTimeOnAction() );
            
            // Sorting puts the shortest time first and the longest last; for example, times from
            // 0.5 to 2 seconds give a maximal velocity of 18 / 0.5 = 36 and a minimal velocity of
            // 0.1 / 2 = 0.05.
            lplAllTimes.Sort();

            float lplMaxTime = lplAllTimes[ lplAllTimes.Count - 1 ];
            float lplMinTime = lplAllTimes[ 0 ];
            
            this.vrcMaximalVelocity = this.vrcMaximalDistance / lplMinTime;
            this.vrcMinimalVelocity = this.vrcMinimalDistance / lplMaxTime;

            // The events are subscribed only in this branch, so a trail without controllers never
            // starts or stops on match events and depends on calls to Play, Stop and WakeUp.
            Pr_EventsManager.Ev_TeamServedBall += new EventsManager.OnEventTeamServedBall( this.OnTeamServedBall );
            Pr_EventsManager.Ev_BallTouchedArena += new EventsManager.OnEventBallTouchedArena( this.OnEventBallTouchedGround );
            Pr_EventsManager.Ev_BallTouchedStadium += new EventsManager.OnEventBallTouchedStadium( this.OnEventBallTouchedGround );
            Pr_EventsManager.Ev_GamePlayError += new EventsManager.OnEventGamePlayError( this.OnGameError );
        }
        else
        {
            // Without controllers, the start point is this object's own position and the speed
            // range is fixed at 2 to 200. In the other branch, the saved position stays at the
            // origin until the first OnPositionChanged.
            this.vrcLastSavedPosition = this.transform.position;
            this.vrcMinimalVelocity = 2.0f;
            this.vrcMaximalVelocity = 200.0f;
        }
	}

    public void SetGameStarted( bool vrpGameHasBeenStarted )
    {
        this.vrcGameHasBeenStarted = vrpGameHasBeenStarted;
    }

    /// <summary>
    /// Reactivates the object if needed, then resyncs playback only while the started flag is set,
    /// either by a serve or by SetGameStarted, and not cleared since by StopDelayed.
    /// </summary>
    public void WakeUp()
    {
        if ( this.gameObject.activeInHierarchy == false )
            this.gameObject.SetActive( true );

        if ( this.vrcGameHasBeenStarted == true )
            this.PlayOrStop();
    }

    /// <summary>
    /// Does nothing while the list is empty or the object is inactive; otherwise it calls Play or
    /// Stop only on systems not already in the wanted state.
    /// </summary>
    void Play( bool vrpPlay )
    {
        // If we have any particle system.
        if ( this.ParticleSystem != null && this.ParticleSystem.Count > 0 && this.gameObject.activeInHierarchy == true )
        {
            foreach(ParticleSystem lplParticleSystem in ParticleSystem)
            {
                if ( vrpPlay == true )
                {
                    if ( lplParticleSystem.isPlaying == false )
                        lplParticleSystem.Play();
                }
                else
                {
                    if ( lplParticleSystem.isStopped == false ) 
                        lplParticleSystem.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Playback follows EffectsManager.GetLastEffectState(): true plays and false stops.
    /// </summary>
    void PlayOrStop()
    {
        if ( EffectsManager.GetLastEffectState() == true )
            this.Play();
        else
            this.Stop();
    }

    public void Play()
    {
        this.Play( true );
    }
    public void Stop()
    {
        this.Play( false );
    }

    public void StopDelayed()
    {
        // The flag is cleared before the activity check, so a later WakeUp does not replay the
        // trail even when the object is inactive and no coroutine can be started.
        this.vrcGameHasBeenStarted = false;

        if ( this.gameObject.activeInHierarchy == false )
            return;

        this.StartCoroutine( this.StopDelayedCoroutine() );
    }

    public void OnTeamServedBall( PlayerScript vrpServingPlayer, GameRulesServing vrpRulesServing )
    {
        this.vrcGameHasBeenStarted = true;
        this.PlayOrStop();
    }

    public void OnEventBallTouchedGround( Vector3 vrpCollisionPosition )
    {
        this.StopDelayed();
    }

    public void OnGameError()
    {
        this.StopDelayed();
    }

    IEnumerator StopDelayedCoroutine()
    {
        // WaitForSeconds counts scaled time, so the stop is held back while the time scale is
        // zero.
        yield return new WaitForSeconds( 1f );
        this.Stop();
    }

    /// <summary>
    /// Expects one call per frame, because the distance moved is divided by a single frame's delta
    /// to get units per second.
    /// </summary>
    public void OnPositionChanged( Vector3 vrpCurrentPosition )
    {
        float lplDistanceInWorldUnity = Mathf.Sqrt( Mathf.Pow( vrpCurrentPosition.x - vrcLastSavedPosition.x, 2 ) +
                                                    Mathf.Pow( vrpCurrentPosition.y - vrcLastSavedPosition.y, 2 ) +
                                                    Mathf.Pow( vrpCurrentPosition.z - vrcLastSavedPosition.z, 2 ) );
        // For example, moving 0.6 units in a 0.02 second frame gives 30 units per second; with the
        // range 0.05 to 36, the progress below is (30 + 0.05) / 36, about 0.83.
        float lplDistanceInMeter = lplDistanceInWorldUnity / ( Time.deltaTime > 0.0f ? Time.deltaTime : this.TimeIndependentSystem.GetDeltaTime() );

        vrcLastSavedPosition = vrpCurrentPosition;

        // Affect the particle system, changing the speed of the trail.
        float lplNormalizedVelocityProgress = ( lplDistanceInMeter + vrcMinimalVelocity ) / vrcMaximalVelocity;
        this.AffectParticleSystem( lplNormalizedVelocityProgress );
        
        // Only x and z follow the target, and the trail is held at a height of 1.
        this.transform.position = new Vector3( vrpCurrentPosition.x, 1.0f, vrpCurrentPosition.z );
    }

    void AffectParticleSystem( float vrpVelocityPercentage )
    {
        // Effect types without a case here leave the particle systems unchanged.
        switch ( EffectType )
        {
            case En_TrailEffectType.FIRE:
                this.AffectWithFire( vrpVelocityPercentage );
                break;
            case En_TrailEffectType.LIGHTNING:
                this.AffectWithLightning( vrpVelocityPercentage );
                break;
            case En_TrailEffectType.NATURE:
                this.AffectWithNature( vrpVelocityPercentage );
                break;
        }
    }

    /// <summary>
    /// Each value is clamped with Max(Min(...)): with progress 0.83, the emission multiplier and
    /// parent start speed are min(2.49, 2) = 2, and the child start speed is 9.96, inside its 2 to
    /// 10 range.
    /// </summary>
    void AffectWithNature( float vrpVelocityPercentage )
    {
        ParticleSystem.EmissionModule lplRateEmission = ParticleSystem[ 0 ].emission;
        lplRateEmission.rateOverDistanceMultiplier = Mathf.Max( Mathf.Min( vrpVelocityPercentage * 3, 2 ), 1 );
        
        ParticleSystem.MainModule lplMainParent = ParticleSystem[ 0 ].main;
        lplMainParent.startSpeed = Mathf.Max( Mathf.Min( vrpVelocityPercentage * 3, 2 ), 1 );

        ParticleSystem.MainModule lplMainChild = ParticleSystem[ 1 ].main;
        lplMainChild.startSpeed = Mathf.Max( Mathf.Min( vrpVelocityPercentage * 12, 10 ), 2 );
    }

    /// <summary>
    /// Start size is four times the progress, clamped to 1 to 3, so progress 0.83 gives 3.32, which
    /// becomes 3.
    /// </summary>
    void AffectWithFire( float vrpVelocityPercentage )
    {
        ParticleSystem.MainModule lplMainParent = ParticleSystem[ 0 ].main;
        lplMainParent.startSize = Mathf.Max( Mathf.Min( vrpVelocityPercentage * 4, 3 ), 1 );
    }

    /// <summary>
    /// Start size is clamped to 1 to 2 and shape radius to 0.1 to 1.5, so progress 0.5 gives a size
    /// of 1.5 and a radius of 0.8.
    /// </summary>
    void AffectWithLightning( float vrpVelocityPercentage )
    {
        ParticleSystem.MainModule lplMainParent = ParticleSystem[ 0 ].main;
        lplMainParent.startSize = Mathf.Max( Mathf.Min( vrpVelocityPercentage * 3, 2 ), 1 );

        ParticleSystem.ShapeModule lplShapeParent = ParticleSystem[ 0 ].shape;
        lplShapeParent.radius = Mathf.Max( Mathf.Min( vrpVelocityPercentage * 1.6f, 1.5f ), 0.1f );
    }
}
