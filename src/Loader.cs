/*
 * Plays the startup splash and then loads the main title scene. Awake fades and scales one logo,
 * plays its sound and starts the intro video. At 11.5 seconds it calls load. Pressing Escape
 * cancels the pending calls, hides both logos and loads at once. load disables the component so
 * Update stops watching Escape.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using DG.Tweening;
using TorsaRen;

using UnityEngine.Video;


public class Loader : MonoBehaviour {
	
	/// <summary>
	/// Most splash tweens share this id, so one DOTween.Kill cancels them together when skipping.
	/// </summary>
	const string DelayedCallLoader = "DelayedCallLoaderSplashscreen";
	
	[SerializeField] VideoPlayer logoAG;
	[SerializeField] UnityEngine.UI.Image logoSG;
	[SerializeField] UnityEngine.UI.Image loading;
	[SerializeField] AudioSource logoSGSfx;
	
	static TweenCallback cn;
	
	void Awake() {
		
		enabled = true;
		
		logoAG.gameObject.SetActive(true);
		logoSG.gameObject.SetActive(true);
		loading.gameObject.SetActive(true);
		
		loading.SetAlpha(0f);
		logoSG.SetAlpha(0f);

		logoSG.DOFade(1f, 0.5f);

		DOVirtual.DelayedCall(0.2f, logoSGSfx.Play).SetId(DelayedCallLoader);
		
		// From() animates the scale from 1.2 down to the logo's current scale over 4 seconds.
		logoSG.transform.DOScale(1.2f, 4f).From().SetEase(Ease.Linear).SetId(DelayedCallLoader);
		
		DOVirtual.DelayedCall(3f, () => {
			logoSG.DOFade(0f, 1f).SetEase(Ease.InOutCubic);
		}).SetId(DelayedCallLoader);
		
		DOVirtual.DelayedCall(3.75f, logoAG.Play).SetId(DelayedCallLoader);
		
		DOVirtual.DelayedCall(11.5f, load).SetId(DelayedCallLoader);
	}
	
	/// <summary>
	/// Fades the loading image in over 0.5 seconds and only then loads the scene, so the switch
	/// happens behind an opaque overlay.
	/// </summary>
	void load() {
		loading.DOFade(1f, 0.5f).OnComplete(() => SceneManager.LoadScene(ScenesId.MainTitle.str()));
		enabled = false;
	}
	
	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			DOTween.Kill(DelayedCallLoader);
			logoAG.gameObject.SetActive(false);
			logoSG.gameObject.SetActive(false);
			load();
		}
	}
	
	void co() => logoSG.DOFade(0f, 1f).SetEase(Ease.InOutCubic);
}
