/*
 * Maps a slider onto an integer index from 0 to max for the skin slot named after this GameObject,
 * and raises OnChangeSkin with that name and index whenever the slider moves or SetValue is
 * called. Init must run before the other members, because it finds the slider and labels.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TorsaRen;
using TorsaRen.UI;

public class SkinSelector : TorsaRen.SGBehaviour
{
    public delegate void SkinSetHandler(string slot, int index);
    public event SkinSetHandler OnChangeSkin;

    private int max;
    private Slider slider;
    private Text title, value;
    private int prevCurr;

    public void Init(int max)
    {
        this.max = max;

        this.slider = this.gameObject.GetComponentInChildren<Slider>(true);
        this.title = this.gameObject.GetComponentNamed<Text>("Title", true);
        this.value = this.gameObject.GetComponentNamed<Text>("Value", true);

        this.title.text = Loc.Get("Interface/HeroCreation/" + this.gameObject.name.FirstToUpper());

        this.slider.onValueChanged.AddListener(a => 
                {
                    this.update();
                });
    }

    protected override void OnDestroy()
    {
        if (this.slider != null)
            this.slider.onValueChanged.RemoveAllListeners();
    }

    public void Randomize()
    {
        // The integer Random.Range excludes its upper bound, so the +1 makes max reachable; the
        // slider is then tweened over 0.26 s, and each step fires update.
        int rand = Random.Range(0, this.max + 1);
        DOTween.Kill(this.slider);
        DOTween.To(() => this.slider.normalizedValue, x => this.slider.normalizedValue = x, (float)rand / (float)this.max, .26f).SetEase(Ease.OutQuad);
    }

    public void SetValue(int value)
    {
        this.slider.normalizedValue = (float)value / (float)this.max;
        this.update(false);
    }
  
    private void update(bool withSounds = true)
    {
        // For example, max 9 with normalized 0.4 gives 3.6, which rounds to 4 and is shown as "5 /
        // 10".
        int curr = Mathf.RoundToInt(this.slider.normalizedValue * this.max);

        if (this.prevCurr != curr)
            Sfx.Play("ButtonDown" + ButtonType.Base, .4f);

        this.prevCurr = curr;

        if (this.OnChangeSkin != null)
            this.OnChangeSkin(this.name, curr);

        this.value.text = (curr + 1) + " / " + (this.max + 1);
    }
}
