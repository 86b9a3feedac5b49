/*
 * Switches Unity scenes behind a full-screen black overlay. NavigateTo fades the overlay in and
 * then calls LoadScene, which loads the scene in Single mode and fades the overlay back out. The
 * static Transitioning flag is raised for the fade-in and cleared when the fade-out ends, so
 * NavigateTo ignores calls made in between.
 */
using System;
using TorsaRen;
using TorsaRen.Animation;
using DG.Tweening;

public class ScenesManager : IScenesManager<ScenesId>
{
	private const bool Debug_SkipTransition = false;
	private const int Unset = -1;

	private ScenesId prevSceneId;
	private ScenesId nextSceneId;

	private ScreenBlack blackScreen;
    
	public ScenesManager(ScreenBlack blackScreen)
	{
		this.blackScreen = blackScreen;
	}

	public float TransitionDelayDefault
	{
		get
		{
			return 0f;
		}
	}

	public float TransitionDurationDefault
	{
		get
		{
			return 0.35f;
		}
	}

	public ScenesId CurrSceneId { get; set; }

	public static ScenesId ActiveScene
	{
		get 
		{
			return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.ToEnum<ScenesId>();
		}
	}

	public static bool Transitioning { get; private set; }

	public void LoadScene(ScenesId scene)
	{
		
		// Reloading the current scene keeps prevSceneId, so Previous still goes back to the scene
		// before it.
		if (this.CurrSceneId != scene)
		{
			this.prevSceneId = this.CurrSceneId;
		}
		this.CurrSceneId = scene;
		
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene.Str(), UnityEngine.SceneManagement.LoadSceneMode.Single);


		// Stops any fade still running on the overlay so the fade-out doesn't compete with it.
		DOTween.Kill(this.blackScreen.Image, false);
		this.blackScreen.Image.DOFade(0f, this.TransitionDurationDefault).SetEase(Ease.InQuad).SetUpdate(true).OnComplete(delegate
		{
			this.blackScreen.Disable();
			ScenesManager.Transitioning = false;
		});

	}
	
	public void NavigateTo(ScenesId scene, bool transition = true, float delay = Unset, float duration = Unset)
	{
		if (ScenesManager.Transitioning)
		{
			return;
		}
		
		delay = (delay != Unset) ? delay : this.TransitionDelayDefault;
		duration = (duration != Unset) ? duration : this.TransitionDurationDefault;

		if (scene == ScenesId.Previous)
		{
			// Previous falls back to Map when no earlier scene is known or when that scene was
			// BootAudio.
			scene = (this.prevSceneId != ScenesId.None && this.prevSceneId != ScenesId.BootAudio) ? this.prevSceneId : ScenesId.Map;
		}

		if (transition)
		{
			this.nextSceneId = scene;

			this.blackScreen.Enable();
			ScenesManager.Transitioning = true;

			DOTween.Kill(this.blackScreen.Image, false);
			this.blackScreen.Image.DOFade(1f, duration).SetEase(Ease.OutSine).SetDelay(delay).SetUpdate(true).OnComplete(delegate
			{
				this.LoadScene(this.nextSceneId);
			});
		}
		else
		{
			this.LoadScene(scene);
		}
	}
	
}
