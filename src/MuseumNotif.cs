/*
 * Shows a short toast for museum unlocks and queues requests that arrive while one is visible.
 * Each public Pop asks canPop, which stores a closure re-calling that same Pop when a toast is
 * running. pop then applies the shared visuals and starts a Duration-second delayed call tagged
 * TweenDelayedCall that runs popout, whose shrink tween finishes in close. close clears Running
 * and replays the oldest queued request, so toasts appear one at a time in arrival order.
 */
using System;
using UnityEngine;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine.UI;
using DG.Tweening;
using Training;
using System.Collections.Generic;
using I2.Loc;
using Fishing;

public class MuseumNotif : SGUIElement
{
	public const float Duration = 4f;

	public const string TweenDelayedCall = "TweenMuseumNotifDelayedCall";

	public enum Type
	{
		Trophy, Aquarium, Gallery, Medal
	}

	public static bool Running { get; private set; }

	[SerializeField]
	private Sprite spriteGallery;

	[SerializeField]
	private MedalView medalView;

	[SerializeField]
	private CanvasGroup group;

	[SerializeField]
	private Image icon;

	[SerializeField]
	private Image iconFrame;

	[SerializeField]
	private SGUIElement mainFrame;

	[SerializeField]
	private Text title;

	[SerializeField]
	private Localize titleRoom;

	[SerializeField]
	private ParticleSystem particleTrophy;

	[SerializeField]
	private ParticleSystem particleShine;

	private List<Action> queue = new List<Action>();

	public static MuseumNotif Instance { get; private set; }

	protected override void Start()
	{
		base.Start();

		Instance = this;
		Disable();
	}

	/// <summary>
	/// Returns false and saves the callback while a toast runs; when replayed, the callback passes
	/// through canPop again, and Running is false by then.
	/// </summary>
	private bool canPop(Action callback)
	{
		if (Running)
		{
			queue.Add(callback);
			return false;
		}

		return true;
	}

	private void close()
	{
		Running = false;
		Disable();

		if (queue.Count > 0)
		{
			// The queued call runs after Disable(), so the new toast's Enable() shows it.
			queue[0].Invoke();
			// Removed only after Invoke; the replayed Pop has set Running again, so the rest of
			// the queue waits for the next close.
			queue.RemoveAt(0);
		}
	}

	private bool isTrophy(Type t)
	{
		return t == Type.Trophy || t == Type.Medal;
	}

	public void Pop(CatchId id)
	{
		if (!canPop(() => Pop(id)))
		{
			return;
		}

		// pop comes first because it writes default title and icon values, which the lines after
		// it overwrite; the other Pop overloads follow the same order.
		pop(Type.Aquarium);
		// Shows name, caught count and aquarium slot, e.g. a stat of 10.7 and a slot value of 12
		// give "10/12" after the name, since the count is cast to int.
		title.text = Loc.Get("Town/Museum/Fish/Name/" + id) + " " + (int)GameStats.Get(id + GameStatsId.Caught.Str())
			+ "/" + FishingData.GetCatch(id).AquariumSlot;
		this.icon.sprite = Icons.Get(id, false);
	}

	public void Pop(TrophyId id)
	{
		if (!canPop(() => Pop(id)))
		{
			return;
		}

		pop(Type.Trophy);
		title.text = Loc.Get(id.GetNameTerm());
		this.icon.sprite = Icons.Get(id);
	}

	public void Pop(MedalId id, int rank)
	{
		if (!canPop(() => Pop(id, rank)))
		{
			return;
		}

		pop(Type.Medal);
		medalView.Id = id;
		medalView.UpdateView(rank);
		title.text = Loc.Get("Interface/MuseumNotif/" + Type.Medal + id);
	}

	public void Pop(Type type)
	{
		if (!canPop(() => Pop(type)))
		{
			return;
		}

		pop(type);
	}

	private void pop(Type type)
	{
		// Lower on screen in the Combat scene (-105 instead of -40).
		mainFrame.Rect.SetAnchoredPosY(ScenesManager.ActiveScene == ScenesId.Combat ? -105f : -40f);
		Canvas.worldCamera = Camera.main;
		particleShine.Play();
		Sfx.Play("MuseumNotif");

		if (type == Type.Trophy || type == Type.Medal)
		{
			Sfx.Play("MuseumTrophy");
			particleTrophy.Play();
		}

		Running = true;
		Enable();
		this.icon.enabled = type != Type.Medal;
		medalView.gameObject.SetActive(type == Type.Medal);
		// Trophy and Medal share the Trophies room term, while Aquarium and Gallery use their own
		// names.
		titleRoom.SetTerm("Town/Museum/" + (isTrophy(type) ? "Trophies" : type.Str()));
		title.text = Loc.Get("Interface/MuseumNotif/" + type);
		this.icon.sprite = type == Type.Gallery ? spriteGallery : null;

		// Stops earlier fades, resizes, scales and the tagged delayed popout so none of them can
		// act on this new toast.
		group.DOKill();
		DOTween.Kill(mainFrame.Rect);
		DOTween.Kill(TweenDelayedCall);
		DOTween.Kill(iconFrame.transform);
		group.alpha = 0f;
		group.DOFade(1f, 0.1f);
		mainFrame.Rect.sizeDelta = new Vector2(240f, 65f);
		// From() makes the frame grow from width 1 to the 240 set just above.
		mainFrame.Rect.DOSizeDelta(new Vector2(1f, 65f), 0.4f).From().SetEase(UIAnimation.EaseDiscreet);
		iconFrame.transform.localScale = Vector3.one;
		iconFrame.transform.DOScale(0.1f, 0.5f).From().SetEase(UIAnimation.EaseStrong);
		iconFrame.transform.DORotate(new Vector3(0f, 0f, -50f), 0.5f).From().SetEase(UIAnimation.EaseStrong);

		DOVirtual.DelayedCall(Duration, popout).SetId(TweenDelayedCall);
	}

	private void popout()
	{
		particleShine.Stop();
		group.DOFade(0f, 0.3f);
		// close waits for the shrink to finish, so Running stays true through the 0.35 s exit.
		mainFrame.Rect.DOSizeDelta(new Vector2(1f, 65f), 0.35f).SetEase(Ease.InBack).OnComplete(close);
	}
}
