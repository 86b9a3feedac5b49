/*
 * Dissolves a chapter's cloud group. Every child sprite, including inactive ones because Awake
 * collects those too, fades out over 2s; sprites whose name starts with Cloud also emit a smoke
 * puff. The whole object is deactivated once the fade time has passed.
 */
using DG.Tweening;
using TorsaRen;
using UnityEngine;

public class ChapterCloud : MonoBehaviour {
  SpriteRenderer[] sprites;

  void Awake () {
    sprites = GetComponentsInChildren<SpriteRenderer>(true);
  }

  public void Disappear () {
    float duration = 2f;
    foreach (SpriteRenderer sprite in sprites) {
      sprite.DOFade(0f, duration);
      if (sprite.name.StartsWith("Cloud")) {
        Vector3 extents = sprite.sprite.bounds.extents;
        // The extents' y and z are swapped, so the particle's z scale takes the sprite's height,
        // doubled from half-size to full size.
        Vector3 scale   = new Vector3(extents.x, extents.z, extents.y) * 2f;
        Particles.Play(ParticleId.CloudSmokePuff, sprite.transform.position).SetScale(scale);
      }
    }

    DOVirtual.DelayedCall(duration, () => gameObject.SetActive(false), false);
  }
}
