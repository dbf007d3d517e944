using UnityEngine;

/// This is a container struct for holding touch data, layed out in a way similar to UnityEngine.Touch
public struct FTouch
{
	public int fingerId;
	public Vector2 position;
	public Vector2 deltaPosition;
	public float deltaTime;
	public int tapCount;	
	public TouchPhase phase;
}
