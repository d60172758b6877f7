using UnityEngine;

public class TweenChainGUI : BaseDemoGUI
{
	public Transform[] cubes;

	
	void Start()
	{
		// One config is shared by every cube tween, and each 0.5 s tween plays twice ping-pong.
		var cubeConfig = new GoTweenConfig()
			.setEaseType( GoEaseType.QuadIn )
			.materialColor( Color.magenta )
			.eulerAngles( new Vector3( 0, 360, 0 ) )
			.position( new Vector3( 2, 8, 0 ), true )
			.setIterations( 2, GoLoopType.PingPong );

		// create a chain that has its own iterations and set it to play its tweens back to back
		var chain = new GoTweenChain( new GoTweenCollectionConfig().setIterations( 2 ) );
		chain.setOnCompleteHandler( t =>
		{
			Debug.Log( "chain complete" );
		} );

		// create a tween per cube and add them to our chain
		foreach( var t in cubes )
		{
			// The chain plays each cube in turn for about 1 s, and then the whole chain repeats
			// once.
			var tween = new GoTween( t, 0.5f, cubeConfig );
			chain.append( tween );
		}

		_tween = chain;
	}
	
}
