/*
 * Contract for objects that receive a batch of touches in one call.
 */
using UnityEngine;

public interface FMultiTouchableInterface 
{	
	void HandleMultiTouch (FTouch[] touches);
}
