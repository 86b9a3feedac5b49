/*
 * Shows a navigation button with an arrow pointing at the town while the town is outside the main
 * camera's view, and hides it once the town is back in view. FixedUpdate does all of the work: it
 * fades the global group in over 0.3s, or fades it out over 0.07s and then deactivates it, and it
 * toggles the quest alert at the same time.
 */
using DG.Tweening;
using I2.Loc;
using TorsaRen;
using UnityEngine;
public class ButtonTown : ButtonNavigate {
  [SerializeField] Transform arrow;
  [SerializeField] Transform town;
  [SerializeField] CanvasGroup global;
  [SerializeField] GameObject alertQuest;
  bool fadingOut;

  protected override void Awake () {
    base.Awake();
    global.alpha = 0;
    global.gameObject.SetActive(false);
    alertQuest.gameObject.SetActive(false);
    // The button accepts input only when the fade-in has reached full opacity, so it cannot be
    // clicked partway through a fade.
    Interactable = canInteract;
  }
  bool canInteract () {
    return global.alpha == 1;
  }
  void FixedUpdate () {
    // The arrow is re-aimed each physics step, but only while the button is showing.
    if (global.gameObject.activeSelf) {
      arrow.SetAngleZ(Maths.Angle360(arrow.transform.position, town.transform.position));
    }

    // Camera.main.Include decides the branch: when it is false the town is treated as off screen
    // and the button appears.
    if (!Camera.main.Include(town)) {
      if (!global.gameObject.activeSelf) {
        global.gameObject.SetActive(true);
        global.DOKill();
        global.DOFade(1, 0.3f);
      }

      if (!alertQuest.gameObject.activeSelf) {
        alertQuest.gameObject.SetActive(true);
      }
    }
    else {
      if (global.gameObject.activeSelf && !fadingOut) {
        global.DOKill();
        // Hidden only after the short fade-out; fadingOut keeps the fade from being restarted
        // each step until then.
        fadingOut = true;
        global.DOFade(0, 0.07f).OnComplete(()=>{ fadingOut = false; global.gameObject.SetActive(false); });
      }

      if (alertQuest.gameObject.activeSelf) {
        alertQuest.gameObject.SetActive(false);
      }
    }
  }
}
