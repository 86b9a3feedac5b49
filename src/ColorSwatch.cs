/*
 * Wraps a serialized Image slot whose color serves as the swatch's Color.
 */
using UnityEngine;
using UnityEngine.UI;
using TorsaRen;

public class ColorSwatch : SGBehaviour
{
	[SerializeField]
	private Image colorSlot;
	public Image ColorSlot
	{
		get
		{
			return this.colorSlot;
		}
	}
	public Color Color
	{
		get
		{
			return this.colorSlot.color;
		}
		set
		{
			this.colorSlot.color = value;
		}
	}
}
