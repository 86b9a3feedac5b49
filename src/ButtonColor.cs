/*
 * A palette button that keeps its color in Color and tints its child Image named Slot, which it
 * looks up on each SetColor call.
 */
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.UI;

public class ButtonColor : SGButton
{
    //Properties
    public Color Color { get; private set; }

    //Members
    private Image slot;

    //Methods
    public void SetColor(Color color)
    {
        this.slot = gameObject.GetComponentNamed<Image>("Slot", true);
        Color = color;
        this.slot.color = Color;
    }
}
