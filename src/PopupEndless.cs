/*
 * Popup for endless mode whose three buttons all just close it. Awake gives each button
 * canInteract as a delegate, so they stay non-interactive while EndlessView.RankingUp is true. Pop
 * opens it without a closing delay and fades the skeleton graphic in, and the close override fades
 * it out along with the base animation.
 */
using UnityEngine;
using I2.Loc;
using TorsaRen.UI;
using DG.Tweening;
using Spine.Unity;
using TMPro;

public class PopupEndless : Popup
{
	[SerializeField]
	private SGButton confirm;

	[SerializeField]
	private SGButton buttonOut, buttonBack;

	[SerializeField]
	private SkeletonGraphic soph;

	protected override void Awake()
	{
		base.Awake();

		closableByAnyClick = false;
		buttonOut.Clicked += onClickClose;
		buttonBack.Clicked += onClickClose;
		confirm.Clicked += onClickConfirm;

		confirm.Interactable = canInteract;
		buttonBack.Interactable = canInteract;
		buttonOut.Interactable = canInteract;
	}

	private bool canInteract()
	{
		return !EndlessView.RankingUp;
	}

	protected override void close()
	{
		base.close();
		// Same 0.15 s delay and duration as the base class's global fade, so both vanish together.
		soph.DOFade(0f, 0.15f).SetDelay(0.15f);
	}

	protected override void Start()
	{
		base.Start();

		buttonOut.ActiveSfx = false;
	}

	private void onClickClose(SGButton b)
	{
		close();
	}

	private void onClickConfirm(SGButton b)
	{
		close();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		buttonOut.Clicked -= onClickClose;
		buttonBack.Clicked -= onClickClose;
		confirm.Clicked -= onClickConfirm;
	}

	public void Pop()
	{
        open(0f);

		soph.DOFade(1f, 0.22f);
	}
}
