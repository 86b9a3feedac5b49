/*
 * Picks a color from a palette sprite while the left mouse button is held. Awake finds the
 * ColorPalet and Selector children and caches the palette texture's pixels once. Each frame,
 * Update raycasts at the pointer, and when the palette collider is hit it calls SetColor. SetColor
 * moves the selector there and reads the pixel under it. Listeners on OnSetColor then read Color.
 */
using System;
using UnityEngine;
using TorsaRen;

public class ColorPickerSimple : MonoBehaviour
{
	/// <summary>
	/// A copy of the palette pixels taken once in Awake, so later edits to the texture are not seen
	/// here.
	/// </summary>
	private Color[] data;
	public event Action OnSetColor;
    public GameObject Selector { get { return selector; } }
    public Color Color { get { return color; } }
	private SpriteRenderer spriteRenderer;
	private GameObject colorPalet;
	private BoxCollider2D coll;
	private GameObject selector;
	private Color color;
	public int Width
	{
		get
		{
			return this.spriteRenderer.sprite.texture.width;
		}
	}
	public int Height
	{
		get
		{
			return this.spriteRenderer.sprite.texture.height;
		}
	}
	private void Awake()
	{
		this.colorPalet = base.gameObject.GetComponentNamed<Transform>("ColorPalet", true).gameObject;
		this.spriteRenderer = this.colorPalet.GetComponent<SpriteRenderer>();
		this.selector = base.gameObject.GetComponentNamed<Transform>("Selector", true).gameObject;
		this.coll = this.colorPalet.GetComponent<BoxCollider2D>();
		this.data = this.spriteRenderer.sprite.texture.GetPixels();
		this.color = Color.white;
	}
	/// <summary>
	/// Maps a world point to a pixel by scaling its offset from the palette's position by
	/// pixelsPerUnit: x as is, y by absolute value. For example, an offset of (0.5, -0.25) at 100
	/// pixels per unit gives column 50, row 25 and index 25 * Width + 50.
	/// </summary>
	public void SetColor(Vector3 pPos)
	{
		this.selector.transform.position = pPos;
		pPos -= this.colorPalet.transform.position;
		int num = (int)(pPos.x * this.spriteRenderer.sprite.pixelsPerUnit);
		int num2 = (int)Mathf.Abs(pPos.y * this.spriteRenderer.sprite.pixelsPerUnit);
		// Points on row or column zero, or outside the texture, keep the previous color, but the
		// event below still fires.
		if (num > 0 && num < this.Width && num2 > 0 && num2 < this.Height)
		{
			this.color = this.data[num2 * this.Width + num];
		}
		if (this.OnSetColor != null)
		{
			this.OnSetColor();
		}
	}
	private void Update()
	{
		if (Input.GetMouseButton(0))
		{
			Vector3 vector = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Dropping z puts the point at z = 0 for the comparison and the 2D raycast.
			vector = new Vector2(vector.x, vector.y);
			// Skips the raycast while the pointer is still on the selector's position.
			if (this.selector.transform.position != vector)
			{
				// A zero-direction ray over a tiny distance acts as a point test, and only the
				// palette's own collider counts.
				RaycastHit2D[] array = Physics2D.RaycastAll(vector, Vector2.zero, 0.01f);
				for (int i = 0; i < array.Length; i++)
				{
					RaycastHit2D raycastHit2D = array[i];
					if (raycastHit2D.collider == this.coll)
					{
						this.SetColor(vector);
						break;
					}
				}
			}
		}
	}
}
