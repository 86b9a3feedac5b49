/*
 * Fills one aquarium-book entry for a catch: it reads how many were caught, caps that at the
 * catch's slot count, and shows the clear or blurred icon, the real or unknown name, a done mark
 * and a count such as 3/5.
 */
using Fishing;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TorsaRen;

/// <summary>
/// Handle the book seen in the Aquarium mini-game.
/// </summary>
public class FishCollectionDisplayer : SGBehaviour
{
	public void Set(CatchId id)
	{
		var nb = (int)GameStats.Get(id + GameStatsId.Caught.Str());
		var max = FishingData.GetCatch(id).AquariumSlot;

		var sprite = gameObject.GetComponentNamed<Image>("Sprite", true);
		var blur = gameObject.GetComponentNamed<Image>("SpriteBlur", true);
		var title = gameObject.GetComponentNamed<Localize>("Title", true);
		var objective = gameObject.GetComponentNamed<Text>("Objective", true);

		var done = gameObject.GetComponentNamed<Image>("Done", true);

		// Capping stops the count from going past max; for example, 7 caught with 5 slots shows
		// 5/5 and counts as completed.
		nb = nb.LimitMax(max);

		bool isCompleted = nb >= max;
		bool known = nb > 0;

		sprite.sprite = Icons.Get(id, false);
		blur.sprite = Icons.Get(id, true);

		sprite.gameObject.SetActive(known);
		blur.gameObject.SetActive(!known);

		if(title != null)
			title.SetTerm("Town/Museum/Fish/Name/" + (nb > 0 ? id.Str() : "Unknown"));
		
		if(done != null)
			done.enabled = isCompleted;
		
		if(objective != null)
			objective.text = nb + "/" + max;
        }
}
