/*
 * Shows a reward popup for one or more newly obtained equipment pieces that share the first
 * entry's set and attachment. Pop fills the title, level and description from that first entry,
 * enables one icon frame per piece and fans the frames out in an arc. When the popup finishes
 * closing, the tutorial advances one step.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

using TorsaRen.UI;
using TorsaRen;

/// <summary>
/// Pop up that tells the player if the last event made them obtain a new piece of equipment
/// </summary>
public class PopupEquipment : Popup
{
    [SerializeField]
    private AnimationCurve layout;

    [SerializeField]
    private SGUIElement[] iconFrames;
    [SerializeField]
    private Text level;
    [SerializeField]
    private Image levelFrame;
    [SerializeField]
    private Image[] icons;

    // Functions \\
    public void Pop(List<EquipmentIds> equipmentList)
    {
        // The concatenation produces the sound name "Rewards3".
        Sfx.Play("Rewards" + 3);

        // The first entry decides ring or non-ring for the whole popup, so the list must not be
        // empty and is expected to hold pieces of one kind. The level frame is hidden for rings.
        var isRing = equipmentList[0].IsRing;
        levelFrame.gameObject.SetActive(!isRing);

        // Select and distribute equipment icons
        foreach (var frame in iconFrames)
        {
            // Disable every frame first so that frames left over from a larger earlier list stay
            // hidden.
            frame.Disable();
        }
        var selectedFrames = new SGUIElement[equipmentList.Count];

        var set = equipmentList[0].Set;
        var attachment = equipmentList[0].Attachment;

        mainTitle.SetTerm(isRing ? Hero.EquipmentHelper.GetNameTerm(attachment) : Hero.EquipmentHelper.GetSetNameTerm(set));
        // The level shown is the set's enum index plus one, so a set whose value is 2 reads as
        // "Level 3".
        level.text = I2.Loc.ScriptLocalization.Common.Level + " " + (((int)set) + 1);

        // Rings show their effect text. Other equipment starts empty here and receives the list of
        // part names in the loop below.
        desc.text = isRing ? Loc.Get(Hero.EquipmentHelper.GetRingEffectTerm(attachment)) : string.Empty;
        descSub.text = Loc.Get(Hero.EquipmentHelper.GetDescTerm(set));

        // Frame i and icon i are paired with entry i, so both arrays need at least as many
        // elements as the list.
        for (int i = 0; i < equipmentList.Count; i++)
        {
            var id = equipmentList[i];
            selectedFrames[i] = iconFrames[i];
            selectedFrames[i].Enable();

            icons[i].sprite = Hero.EquipmentHelper.GetSprite(id.Part, id.Set);
            icons[i].SetNativeSize();

            if (!isRing)
            {
                // A separator follows every name except the last, so three parts read as "A, B,
                // C".
                desc.text += Loc.Get(Hero.EquipmentHelper.GetPartNameTerm(id.Part))
                    + (i < equipmentList.Count - 1 ? ", " : string.Empty);
            }
        }

        open(0.8f);

        foreach (var o in selectedFrames)
        {
            // Each frame's local X is reset to 0 before the arc layout places them, so earlier
            // positions do not carry over.
            o.Rect.SetLocalX(0f);
        }
        UIHelper.DistributeInArc(selectedFrames, new Vector2(90f, 0f), UISettings.CardFanLayoutY, 8f, 0.4f);
    }

    protected override void onCloseComplete()
    {
        base.onCloseComplete();
        // Advances the tutorial once the close animation has finished.
        tutorial.NextStep();
    }
}
