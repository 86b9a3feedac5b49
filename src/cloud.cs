/*
 * A map cloud that clears itself when it overlaps a stage marker. EnableDetection switches its
 * collider on for a few physics steps. A just-unlocked stage pushes the cloud away with a fade and
 * a smoke puff, while any other stage hides it at once. Awake gives each cloud a random size and
 * rotation.
 */
using DG.Tweening;
using TorsaRen;
using UnityEngine;

public class Cloud : SGBehaviour {
  SpriteRenderer sprite;
  CircleCollider2D coll;
  int frameCnt;

  protected override void Awake () {
    sprite = gameObject.GetComponentInChildren<SpriteRenderer>();
    coll   = gameObject.GetComponent<CircleCollider2D>();

    sprite.transform.localScale *= Random.Range(0.75f, 1f);
    sprite.transform.localRotation = Maths.RandRotation;
  }

  void OnTriggerEnter2D (Collider2D collider) {
    if (collider.tag == "MapStage") {
      var stage = collider.GetComponentInParent<Map.StageButton>();
      if (stage != null && stage.JustUnlocked && gameObject.activeInHierarchy) {

        float angle    = Maths.Angle360(stage.transform.position, transform.position);
        // Moves 5 units along the angle from the stage's position to the cloud's position, over
        // 3s.
        Vector3 toMove = (Vector3)Maths.GetVectorFromAngle(angle) * 5f;
        transform.DOMove(transform.position + toMove, 3f).SetEase(Ease.InOutQuad);
        sprite.DOColor(SGColors.Alpha0, 2.2f).OnComplete(() => gameObject.SetActive(false));

        Particles.Play(ParticleId.CloudSmokePuff, transform.position);
      }
      else {
        gameObject.SetActive(false);
      }
    }
  }

  public void EnableDetection () {
    if (gameObject.activeInHierarchy) {
      frameCnt = 0;
      coll.enabled = true;
      enabled = true;
    }
  }

  void FixedUpdate () {
    // Counts 0 and 1 pass, so the collider and the component switch off on the third FixedUpdate
    // after EnableDetection.
    if (frameCnt >= 2) {
      coll.enabled = false;
      enabled = false;
    }

    frameCnt++;
  }
}
