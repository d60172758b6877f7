/*
 * Tweens the cube over four seconds to (9, 4, 0) and green, ping-ponging.
 */
using UnityEngine;

public class SimpleTween : BaseDemoGUI
{
	public Transform cube;


	void Start()
	{
		_tween = Go.to( cube, 4, new GoTweenConfig()
			.position( new Vector3( 9, 4, 0 ) )
			.materialColor( Color.green )
			.setIterations( -1, GoLoopType.PingPong ) );
	}
	
}
