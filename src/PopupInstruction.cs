/*
 * Shows the first-time control instructions for a hero stat, at most once per stat. The "done"
 * flag is stored in GameStats. Melee and Agility get the keyboard layout with the current key
 * names, and every other stat gets the mouse layout. Range also shows two extra instruction
 * objects.
 */
using UnityEngine;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine.UI;


/// <summary>
/// Pop up that tells the player how to play with the current stats when they open them for the first time
/// </summary>
public class PopupInstruction : Popup
{
    [SerializeField]
    private GameObject controls;
    [SerializeField]
    private GameObject inputKeys;
    [SerializeField]
    private GameObject inputMouse;
    [SerializeField]
    private GameObject rangeInstruction1;
    [SerializeField]
    private GameObject rangeInstruction2;
    [SerializeField]
    private Text keyLeft;
    [SerializeField]
    private Text keyDown;
    [SerializeField]
    private Text keyUp;
    [SerializeField]
    private Text keyRight;

    // Functions \\
    //   Public
    public bool Check(Hero.MainStats stats)
    {
        // The stat's string form plus the InstructionDone suffix makes one flag per stat.
        var key = stats.Str() + GameStatsId.InstructionDone;
        // The popup is shown only while the flag is still 0 and SGDebug.IsPressing is false.
        // Setting the flag to 1 next keeps it from showing again.
        if(TorsaRen.GameStats.Get(key) == 0f && !SGDebug.IsPressing)
        {
            TorsaRen.GameStats.Set(key, 1f);

            open(2f);
            Enable();

            // Every stat other than Melee and Agility uses the mouse layout.
            bool isMouseLayout = stats != Hero.MainStats.Melee && stats != Hero.MainStats.Agility;

            popupIcon.sprite = Icons.Get(stats);
            // The stat name is followed by the digit, so Range builds
            // "Training/Instruction/Range1" here and "Range2" for the description.
            mainTitle.SetTerm("Training/Instruction/" + stats + 1);
            desc.text = Loc.Get("Training/Instruction/" + stats + 2);

            rangeInstruction1.SetActive(stats == Hero.MainStats.Range);
            rangeInstruction2.SetActive(stats == Hero.MainStats.Range);

            if(!isMouseLayout)
            {
                // Key labels are refreshed only when the keyboard panel is visible.
                keyDown.text = SGInput.GetInputName("Down", true);
                keyUp.text = SGInput.GetInputName("Up", true);
                keyLeft.text = SGInput.GetInputName("Left", true);
                keyRight.text = SGInput.GetInputName("Right", true);
            }
            inputKeys.gameObject.SetActive(!isMouseLayout);
            inputMouse.gameObject.SetActive(isMouseLayout);
            popInfo(controls);
            return true;
        }
        else
        {
            // Nothing to show, so the popup object is deactivated and false is returned.
            gameObject.SetActive(false);
        }
        return false;
    }
}
