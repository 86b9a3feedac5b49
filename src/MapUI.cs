/*
 * Shows the hovered stage's title just below its position and hides it on exit. Shows the town
 * quest alerts only when the barman has any line to say.
 */
using Hero;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;

public class MapUI : SGBehaviour
{
	[SerializeField] private TitlePopup titlePopup;
	[SerializeField] private AlertIcon alertTown;
	[SerializeField] private AlertIcon alertTownButton;

	public void DisplayTitle(string term, Vector2 pos)
	{
		titlePopup.SetTerm(term);
		// The popup sits 0.4 units below the given position.
		titlePopup.Display.Set(null, pos + Vector2.down * 0.4f);
		titlePopup.Appear();
	}

	public void HideTitle()
	{
		titlePopup.Disappear();
	}

	public void UpdateAlerts() {

		alertTown.SetIcon(AlertId.Quest, 0);
		alertTownButton.SetIcon(AlertId.Quest, 0);

		var visible = DialogState.Instance.HasAnyLineToSay(NpcTownId.Barman);
		alertTown.gameObject.SetActive(visible);
		alertTownButton.gameObject.SetActive(visible);

	}
}
