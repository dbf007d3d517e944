/*
 * Contract for handling a single touch through its phases, ranked by priority.
 */
using UnityEngine;


public interface FSingleTouchableInterface 
{
	int touchPriority { get; }
	bool HandleSingleTouchBegan(FTouch touch);
	void HandleSingleTouchMoved(FTouch touch);
	void HandleSingleTouchEnded(FTouch touch);
	void HandleSingleTouchCanceled(FTouch touch);
}
