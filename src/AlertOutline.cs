using TorsaRen;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
//It's the glowing animation on which Menu have / havenot newnotification

public class AlertOutline : MonoBehaviour
{
    //Methods
    void Awake()
    {
        // Needs an Image on this object and a ParticleSystem in its children, or Awake throws.
        Image img = GetComponent<Image>();
        img.color = Color.white.SetAlpha(0.4f);
        // Fades from 40% white to fully transparent and back every 0.5 s, looping forever.
        img.DOColor(SGColors.Alpha0, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        GetComponentInChildren<ParticleSystem>().Play();
    }
}
