/*
 * Flashes every active child sprite by setting its shader's _FlashAmount to 1 and tweening it back
 * to 0 over 0.3 seconds; renderers are gathered once in Awake, inactive ones included.
 */
using UnityEngine;
using TorsaRen;
using DG.Tweening;

public class SpriteFlasher : SGBehaviour {
	SpriteRenderer[] sprites;
	Material material;

	protected override void Awake() {
		base.Awake();
		sprites = GetComponentsInChildren<SpriteRenderer>(true);
	}
	
	public void Flash() {
		foreach(var sprite in sprites) {
			if(sprite.gameObject.activeInHierarchy) {
				sprite.material.SetFloat("_FlashAmount", 1);
				sprite.material.DOFloat(0, "_FlashAmount", 0.3f);
			}
		}
	}
}
