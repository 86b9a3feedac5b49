using TorsaRen.UI;
using UnityEngine;


/// <summary>
/// Pop up that tells the player if the last event made them obtain a consumable item
/// </summary>
public class PopupItem : Popup
{
    [SerializeField]
    private GameObject[] items;

    private Hero.ItemId id;

    // Functions \\
    public void Pop(Hero.ItemId id)
    {
        // Only quest items play the reward sound.
        if (Hero.ItemHelper.IsQuest(id))
        {
            Sfx.Play("Rewards" + 3);
        }
        open(1.5f);
        mainTitle.SetTerm(Hero.ItemHelper.GetNameTerm(id));
        descSub.text = Loc.Get(Hero.ItemHelper.GetDescTerm(id));

        // The child whose name matches the id string is the only one left visible; with no match,
        // none is shown.
        foreach (var item in items)
        {
            item.gameObject.SetActive(false);
            if (item.name == id.Str())
            {
                item.gameObject.SetActive(true);
            }
        }
    }
}
