/*
 * Runs the credits screen: Awake resets the scroll, switches to the lullaby music, shows the soph
 * object only when NpcId.Soph was killed, and scrolls the text 5500 units over 62 s along the
 * curve, enabling the back button 3 s after that. Start disables the button and Update enables it
 * early on a held click; the static FromTavern flag picks where the button leads.
 */
using UnityEngine;
using TorsaRen;
using DG.Tweening;
using Zenject;

public class MainCredits : MonoBehaviour
{
	public static bool FromTavern { get; set; }

	[SerializeField]
	private RectTransform scrolling;

	[SerializeField]
	private ButtonNavigate buttonBack;

	[SerializeField]
	private AnimationCurve curve;

	[SerializeField]
	private GameObject soph;

	[Inject]
	private EscapeMenu escapeMenu;

	private void Init(EscapeMenu escapeMenu)
	{
		this.escapeMenu = escapeMenu;
	}

	private void Awake()
	{
		scrolling.SetY(0f);
		Ambient.StopAll();
		Music.Play("Lullaby", true);

		soph.gameObject.SetActive(
			GameStatsHelper.HasKilled
		(NpcId.Soph));

		DOTween.Sequence().Append(scrolling.DOLocalMoveY(5500f, 62f).SetEase(curve)).AppendInterval(3f).AppendCallback(
			() => buttonBack.Enable());

		escapeMenu.BtnEscapeMenu.Disable();

		buttonBack.TargetScene = FromTavern ? ScenesId.Tavern : ScenesId.MainTitle;
		// Cleared once read, so the next credits visit goes to the title unless some caller sets
		// it again.
		FromTavern = false;
	}

	private void Start()
	{
		buttonBack.Disable();
	}

	private void Update()
	{
		if (Input.GetMouseButton(0) && !buttonBack.Visible)
		{
			buttonBack.Enable();
		}
	}
}
