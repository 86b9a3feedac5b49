/*
 * Button that asks the injected scene manager to load targetScene when clicked, with an optional
 * transition. In Start, a delay or duration left at -1 is replaced by the manager's defaults, so
 * Navigate should not be called before Start.
 */
using TorsaRen;
using UnityEngine;
using TorsaRen.UI;
using DG.Tweening;
using Zenject;

//Class changing SCENE on Click. navigation between scenes
public class ButtonNavigate : SGButton
{
    //Members
    //-------------------
	[SerializeField] protected ScenesId targetScene;
    private IScenesManager<ScenesId> gameManager;
	[SerializeField] private bool transition = true;
	[SerializeField] private float transitionDelay = -1;
    [SerializeField] private float transitionDuration = -1;
	//  Properties
	public ScenesId TargetScene { get { return targetScene; } set { targetScene = value; } }
	//  Methods
	[Inject]
    void Init(
    	IScenesManager<ScenesId> gameManager
        )
    {
    	this.gameManager = gameManager;
    }
	protected override void Start () 
	{
		base.Start();
		if(transitionDelay == -1){
			transitionDelay = gameManager.TransitionDelayDefault;
		}
		if(transitionDuration == -1){
			transitionDuration = gameManager.TransitionDurationDefault;
		}
	}

	protected override void Click () 
	{
		// Clicks are ignored while the chapter map reports objective traveling.
		if(Map.ChapterManager.ObjectiveTraveling)
			return;
		base.Click();
		Navigate();
	}

	public void Navigate()
	{
		// None means no destination, so Navigate does nothing.
		if(targetScene != ScenesId.None)
			gameManager.NavigateTo(targetScene, transition, transitionDelay, transitionDuration);
	}
}
