// Stands in for the GoKit tween library's enums (global namespace): the members the game uses.
public enum GoTweenState
{
	Running,
	Paused,
	Complete,
	Destroyed
}

public enum GoLoopType
{
	RestartFromBeginning,
	PingPong
}

public enum GoLookAtType
{
	None,
	NextPathNode,
	TargetTransform
}

public enum GoEaseType
{
	Linear,
	SineIn,
	SineOut,
	SineInOut,
	QuadIn,
	QuadInOut,
	cubicIn,
	cubicOut,
	QuartIn,
	QuintOut,
	ExpoIn,
	ExpoOut,
	CircOut,
	CircInOut,
	BackIn,
	ElasticIn,
	ElasticOut,
	ClampedElasticInOut
}
