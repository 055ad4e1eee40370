/*
 * Three values for a key: idle, dragged, or moving by tween.
 */
namespace WelbeVel.UI.SK
{
	public enum KeyState
	{
		Idle,
		Dragging,
		TweenMoving
	}
}
