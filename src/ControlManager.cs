/*
 * Routes left-button presses to BaseControl components on colliders tagged Slider. It has no Unity
 * callbacks, so its owner must call Update every frame. On press, each tagged control under the
 * pointer is selected and the last one hit is kept. On release, each tagged control under the
 * pointer gets Submit, then the kept control is Reset and cleared.
 */
using UnityEngine;

public class ControlManager
{
	private BaseControl SelectedControl;
	public void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Vector2 pressPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D[] array = Physics2D.RaycastAll(pressPosition, new Vector2(0f, 0f), 0.01f);
			for (int i = 0; i < array.Length; i++)
			{
				RaycastHit2D raycastHit2D = array[i];
				BaseControl baseControl = this.CheckCollider(raycastHit2D.collider);
				if (baseControl != null)
				{
					this.SelectedControl = raycastHit2D.collider.gameObject.GetComponent<BaseControl>();
					this.SelectedControl.Select(pressPosition);
				}
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			Vector2 pressPosition2 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D[] array2 = Physics2D.RaycastAll(pressPosition2, new Vector2(0f, 0f), 0.01f);
			for (int i = 0; i < array2.Length; i++)
			{
				RaycastHit2D raycastHit2D2 = array2[i];
				BaseControl baseControl2 = this.CheckCollider(raycastHit2D2.collider);
				if (baseControl2 != null)
				{
					baseControl2.Submit();
				}
			}
			// Reset runs even if the release happened away from the pressed control.
			if (this.SelectedControl != null)
			{
				this.SelectedControl.Reset();
				this.SelectedControl = null;
			}
		}
	}
	/// <summary>
	/// Returns the BaseControl only for objects tagged Slider. Any other object, or a tagged object
	/// without one, yields null.
	/// </summary>
	private BaseControl CheckCollider(Collider2D collider)
	{
		if (collider.gameObject.tag == "Slider")
		{
			return collider.gameObject.GetComponent<BaseControl>();
		}
		return null;
	}
}
