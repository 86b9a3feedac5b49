/*
 * A rhythm marker sprite that can be hidden, shown or flashed. DisplayStar sets it white at 1.25
 * times its scale, then tweens it back to its original color and scale.
 */
using DG.Tweening;
using TorsaRen;
using UnityEngine;

namespace Training
{
	public class RhythmSlot : SGBehaviour
	{
		private SpriteRenderer sprite;
		private Material material;

		private Color colorOrigin;

		protected override void Awake()
		{
			base.Awake();

			Display.Set(null, default(Vector3), default(Vector3));

			sprite = GetComponent<SpriteRenderer>();
			colorOrigin = sprite.color;

			// Copying the material lets tweens on it affect only this slot.
			material = new Material(sprite.material);
			sprite.material = material;
		}

		public void DisplayStar()
		{
			if(sprite)
			{
				// Running tweens are killed first, so a repeated flash restarts from the original
				// values instead of blending with one in progress.
				transform.DOKill();
				sprite.DOKill();
				material.DOKill();

				Display.ResetScale();
				sprite.color = Color.white;

				sprite.DOColor(colorOrigin, 0.22f);
				transform.DOScale(Display.ScaleOrigin * 1.25f, 0.15f).From();
			}
		}

		public void hide() 
		{ 
			if (sprite)
			{
				sprite.enabled = false; 
			}
		}

		public void show() 
		{ 
			if (sprite)
			{
				sprite.enabled = true; 
			}
		}
	}
}
