/*
 * Starts a four-second tween moving the cube along the "demoRoute" spline, facing
 * optionalLookTarget, ping-ponging with -1 iterations.
 */
using UnityEngine;

public class PathTweenGUI : BaseDemoGUI
{
	public Transform cube;
	public Transform optionalLookTarget;


	void Start()
	{
		var spline = new GoSpline( "demoRoute", false );

		_tween = Go.to( cube, 4, new GoTweenConfig()
			.positionPath( spline, true, GoLookAtType.TargetTransform, optionalLookTarget )
			.setIterations( -1, GoLoopType.PingPong ) );
	}

}
