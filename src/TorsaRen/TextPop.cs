/*
 * A pooled floating text label. A caller fills it with SetTerm (localized term) or SetText
 * (literal text), can set its two outlines, then launches it with PopGravity (physics impulse) or
 * PopLinear (tweened move). After the given duration it fades its alpha to zero and deactivates
 * itself. Reset stops running tweens on the text and transform, reactivates it and restores its
 * starting color. Setters return this so calls can chain.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Zenject;

namespace TorsaRen
{
  public class TextPop : SGBehaviour, IPoolable
  {
    public class Factory : Factory<TextPop> {}
    [SerializeField] NicerOutline outline1;
    [SerializeField] NicerOutline outline2;
    public bool PreventOverlap { get; private set; }
    private Color colorOrigin;
    private Rigidbody2D body2D;
    private Text text;
    private Localize localize;
    private float fadeDuration = 0.1f;

    protected override void Awake()
    {
      base.Awake();
      text = gameObject.GetComponentNamed<Text>("Text", true);
      localize = text.GetComponent<Localize>();
      body2D = gameObject.GetComponent<Rigidbody2D>();
      // Captured once, so Reset can undo a fade that left alpha at zero.
      colorOrigin = text.color;
      Display.Set(null, default, default, -999.9f, true);
    }

    void disappear()
    {
      // Fades only alpha, then Sleep deactivates the object once the fade completes.
      text.DOColor(text.color.SetAlpha(0), fadeDuration).OnComplete(Sleep);
    }

    public TextPop DoColor(Color from, float duration, Ease ease)
    {
      // Tweens from the given color back to the current one; with current white and from red, it
      // shows red and eases to white.
      var origin = text.color;
      text.color = from;
      text.DOColor(origin, duration).SetEase(ease);
      return this;
    }
    public TextPop PopGravity(Vector2 force, float duration)
    {
      // Dynamic simulation lets the impulse and gravity move the body; PopLinear turns simulation
      // off so physics doesn't fight its tween.
      body2D.isKinematic = false;
      body2D.simulated = true;
      body2D.AddForce(force, ForceMode2D.Impulse);
      DOVirtual.DelayedCall(duration, disappear);
      return this;
    }
      
    public TextPop PopLinear(Vector3 moveRelative, float moveDuration, float duration, Ease ease)
    {
      body2D.simulated = false;
      body2D.isKinematic = true;
      transform.DOMove(transform.position + moveRelative, moveDuration).SetEase(ease);
      DOVirtual.DelayedCall(duration, disappear);
      return this;
    }

    public IPoolable Reset()
    {
      // Kills tweens targeting the text and transform, so a reused label starts without leftover
      // fades or moves.
      DOTween.Kill(text);
      DOTween.Kill(transform);
      gameObject.SetActive(true);
      Display.ResetScale();
      text.color = colorOrigin;
      return this;
    }

    public void Sleep()
    {
      gameObject.SetActive(false);
    }

    Transform IPoolable.transform { get { return base.transform; } }
    GameObject IPoolable.gameObject { get { return base.gameObject; } }

    public TextPop SetTerm(string term, Vector3 pos, Color color, int fontSize, bool preventOverlap = false, float scale = 1)
    {
      localize.SetTerm(term);
      text.fontSize = fontSize;
      transform.position = pos;
      text.color = color;
      // Multiplies rather than sets the scale: 2 applied to a scale of 1 gives 2, and applied
      // again gives 4.
      transform.localScale *= scale;
      PreventOverlap = preventOverlap;
      return this;
    }
    public TextPop SetText(string txt, Vector3 pos, Color color, int fontSize, bool preventOverlap = false, float scale = 1)
    {
      // Turned off so the Localize component cannot replace the literal text.
      localize.enabled = false;
      text.text = txt;
      text.fontSize = fontSize;
      transform.position = pos;
      text.color = color;
      transform.localScale *= scale;
      PreventOverlap = preventOverlap;
      return this;
    }
    public TextPop SetOutline1(Color color, Vector2 distance)
    {
      outline1.effectColor = color;
      outline1.effectDistance = distance;
      return this;
    }
    public TextPop SetOutline2(Color color, Vector2 dostance)
    {
      outline2.effectColor = color;
      outline2.effectDistance = dostance;
      return this;
    }
    public override string ToString()
    {
      return this.name + ", content = " + text.text + ", preventOverlap = " + PreventOverlap;
    }
  }
}
