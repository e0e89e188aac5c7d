// Stand-in for the Input.Touches gesture plugin (IT_Gesture): a swipe is a mouse/touch
// drag read from the engine's Input; when the drag ends, onSwipeEndE is raised with the
// drag's direction (end minus start, in screen pixels).
using System;
using UnityEngine;

public class SwipeInfo
{
	public Vector2 direction;

	public SwipeInfo (Vector2 direction)
	{
		this.direction = direction;
	}
}

public static class IT_Gesture
{
	public delegate void SwipeHandler (SwipeInfo sw);

	// Drags shorter than this (pixels) are taps, not swipes.
	const float minSwipeDistance = 10f;

	static SwipeHandler swipeEnd;
	static bool dragging;
	static Vector2 dragStart;

	public static event SwipeHandler onSwipeEndE {
		add {
			swipeEnd += value;
			// Watch the input once per frame while someone listens (hooked again on each add,
			// in case the engine was reset and dropped its handlers).
			Engine.PerFrame -= WatchInput;
			Engine.PerFrame += WatchInput;
		}
		remove {
			swipeEnd -= value;
			if (swipeEnd == null) {
				Engine.PerFrame -= WatchInput;
				dragging = false;
			}
		}
	}

	static void WatchInput ()
	{
		if (Input.GetMouseButtonDown (0)) {
			dragging = true;
			dragStart = Input.mousePosition;
		}
		if (Input.GetMouseButtonUp (0) && dragging) {
			dragging = false;
			Vector2 direction = (Vector2)Input.mousePosition - dragStart;
			if (direction.magnitude > minSwipeDistance && swipeEnd != null)
				swipeEnd (new SwipeInfo (direction));
		}
	}

	internal static void ResetStandIn ()
	{
		swipeEnd = null;
		dragging = false;
		Engine.PerFrame -= WatchInput;
	}
}
