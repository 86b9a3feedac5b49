/*
 * Toggles a logo overlay: the first Pop shows it with a blur, a logo fade-in and a slow camera
 * zoom-out, and the next Pop just hides it.
 */
using UnityEngine;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine.UI;
using DG.Tweening;

public class LogoAnim : MonoBehaviour
{
    [SerializeField]
    private ParalaxManager background;

    [SerializeField]
    private Image logo;

	[SerializeField]
	private SGBlur blur;

	private void Awake()
	{
		logo.SetAlpha(0f);
		blur.SetEnabled(false);
		gameObject.SetActive(false);
	}

	public void Pop()
	{
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);
		blur.FadeIn(-1f);
		logo.SetAlpha(0f);
		// SetUpdate(true) runs these DOTween tweens on unscaled time, so they still play when
		// Time.timeScale is zero.
		logo.DOFade(1f, 0.5f).SetUpdate(true);
        Camera.main.Zoom(Camera.main.orthographicSize + 0.5f, 4f).SetEase(Ease.OutSine).SetUpdate(true);
	}
}
