/*
 * Plays a chapter title card. Pop sets Running, plays a jingle at the music volume, darkens a mask
 * to 75% black and fills in the chapter number and title. It then runs one DOTween sequence that
 * brightens the texts and lines from startColor to white, holds, fades them to transparent and
 * clears the mask. When the sequence completes, popOut clears Running and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using TorsaRen;
using DG.Tweening;

public class PopupChapter : SGBehaviour
{
	public static bool Running { get; private set; }

	[SerializeField]
	private Text chapter;

	[SerializeField]
	private Text title;

	[SerializeField]
	private Color startColor;

	[SerializeField]
	private Image line1, line2, mask;

	[SerializeField]
	private ParticleSystem particleChapter;

	[SerializeField]
	private DynamicOutlineUI outlineChapter;

	[SerializeField]
	private DynamicOutlineUI outlineTitle;

	public void Pop(int num)
	{
		Running = true;
		Sfx.Play("JingleChapter", UserSettings.MusicVolume);
		mask.color = SGColors.BlackAlpha0;
		mask.DOColor(new Color(0f, 0f, 0f, 0.75f), 0.5f);
		GetComponent<Canvas>().worldCamera = Camera.main;
		gameObject.SetActive(true);
		// The number is read as a localized numeral term, e.g. num 3 looks up
		// "Interface/RomanNumeral/3", and the title uses "Interface/Chapter3".
		chapter.text = I2.Loc.ScriptLocalization.Interface_PopUp.Chapter + " " + Loc.Get("Interface/RomanNumeral/" + num);
		title.text = Loc.Get("Interface/Chapter" + num);

		DOVirtual.DelayedCall(0.5f, particleChapter.Play);

		var color = startColor;
		line2.color = color;
		chapter.color = line1.color = title.color = color;

		var durationOut = 0.85f;

		// The callback and the four joined color tweens start together; the fade-out stage is
		// appended 1.5 s after the brightening stage ends.
		DOTween.Sequence().AppendCallback(() =>
		{
			outlineChapter.Fade(1f, 1.2f);

		}).Join(chapter.DOColor(Color.white, 1.2f).SetEase(Ease.InOutSine)).Join(
			line1.DOColor(Color.white, 1.2f).SetEase(Ease.InOutSine)).Join(
			line2.DOColor(Color.white, 1.2f).SetEase(Ease.InOutSine)).Join(
			title.DOColor(Color.white, 1.2f).SetEase(Ease.InOutSine).SetDelay(0.5f))
			.AppendInterval(1.5f)
			.AppendCallback(() =>
			{
				outlineChapter.Fade(0f, durationOut);

			}).Append(chapter.DOColor(SGColors.Alpha0, durationOut).SetEase(Ease.InSine)).Join(
			line1.DOColor(SGColors.Alpha0, durationOut).SetEase(Ease.InSine)).Join(
			line2.DOColor(SGColors.Alpha0, durationOut).SetEase(Ease.InSine)).Join(
			title.DOColor(SGColors.Alpha0, durationOut).SetEase(Ease.InSine)).Join(
			mask.DOColor(SGColors.BlackAlpha0, 1f).SetEase(Ease.InQuad)).OnComplete(popOut);
	}

	private void popOut()
	{
		Running = false;
		gameObject.SetActive(false);
	}
}
