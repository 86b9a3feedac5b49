/*
 * Abstract base for pointer-driven controls: Select records the press state and position, Reset
 * clears them, and subclasses supply Submit and Refresh.
 */
using UnityEngine;

public abstract class BaseControl : MonoBehaviour
{
	protected bool Pressed;
	protected Vector2 PressPosition;
	protected Vector2 Offset;

	public abstract void Submit();

	public abstract void Refresh();

	public virtual void Select(Vector2 pressPosition)
	{
		this.Pressed = true;
		this.PressPosition = pressPosition;
	}

	public virtual void Reset()
	{
		this.Pressed = false;
		this.PressPosition = Vector2.zero;
	}
}
