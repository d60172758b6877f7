using UnityEngine;

public class TweenFlowGUI : BaseDemoGUI
{
	public Transform[] cubes;


	void Start()
	{
		var cubeConfig = new GoTweenConfig()
			.setEaseType( GoEaseType.QuadIn )
			.materialColor( Color.magenta )
			.eulerAngles( new Vector3( 0, 360, 0 ) )
			.position( new Vector3( 2, 8, 0 ), true )
			.setIterations( 2, GoLoopType.PingPong );

		// create a GoTweenFlow that has its own iterations
		var flow = new GoTweenFlow( new GoTweenCollectionConfig().setIterations( 2 ) );
		flow.setOnCompleteHandler( t =>
		{
			Debug.Log( "flow complete" );
		} );

		// create a tween per cube and add them to our flow
		var insertStart = 0f;
		foreach( var t in cubes )
		{
			// insert both the outgoing and incoming tweens
			var outgoingTween = new GoTween( t, 0.5f, cubeConfig );
			flow.insert( insertStart, outgoingTween );
			// The incoming tween starts 1 s after the outgoing one.
			insertStart++;

			var incomingTween = new GoTween( t, 0.5f, cubeConfig );
			// Each cube starts 1.25 s after the previous one: cube 0 at 0 and 1, cube 1 at 1.25
			// and 2.25, cube 2 at 2.5 and 3.5.
			flow.insert( insertStart, incomingTween );

			// move our insertStart up by 1/2 the duration of the animation
			insertStart += 0.25f;
		}

		_tween = flow;
	}
	
}
