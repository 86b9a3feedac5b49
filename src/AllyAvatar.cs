/*
 * Slides an ally avatar with DOTween: sideways between two anchored X positions, and vertically
 * between PosY and -PosY to show or hide it. Tween ids include the object's name, so each move
 * kills only this avatar's earlier tween on that axis.
 */
using TorsaRen.UI;
using DG.Tweening;
using TorsaRen;

public class AllyAvatar : SGUIElement
{
	public const float PosX1 = 297.0f;
	public const float PosX2 = 438.0f;
	public const float PosY = 105.0f;

	public string TweenExpandId
	{
		get { return "AvatarTweenXId" + this.name; }
	}
	public string TweenPopId
	{
		get { return "AvatarTweenYId" + this.name; }
	}
	public string TweenSendBackId
	{
		get { return "AvatarTweenSendBack" + this.name; }
	}

	protected void collapse()
	{
		DOTween.Kill(TweenExpandId);
		Rect.DOAnchorPosX(PosX1, 0.4f).SetEase(UIAnimation.EaseSmooth).SetId(TweenExpandId);
	}
	protected void expand()
	{
		DOTween.Kill(TweenExpandId);
		Rect.DOAnchorPosX(PosX2, 0.4f).SetEase(UIAnimation.EaseSmooth).SetId(TweenExpandId);
	}

	protected void popIn()
	{
		enabled = true;
		this.gameObject.SetActive(true);

		DOTween.Kill(TweenPopId);
		// Snaps to -105 first so every pop-in rises the full distance.
		Rect.SetAnchoredPosY(-PosY);
		Rect.DOAnchorPosY(PosY, 0.5f).SetEase(UIAnimation.EaseSmooth).SetId(TweenPopId);
	}
	protected void popOut()
	{
		enabled = false;

		DOTween.Kill(TweenPopId);
		Rect.DOAnchorPosY(-PosY, 0.25f).SetEase(DG.Tweening.Ease.OutSine).SetId(TweenPopId);
	}
}
