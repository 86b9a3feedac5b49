/*
 * Labels a note button with the input bound to "Skill" plus the last character of its name. For
 * example, a name ending in 2 reads the binding for Skill2.
 */
using TorsaRen;
using TorsaRen.UI;
using UnityEngine.UI;

namespace Combat
{
    public class ButtonNote : SGButton
    {
        private Text key;

        protected override void Awake()
        {
            base.Awake();
            key = gameObject.GetComponentNamed<Text>("Key");
            key.text = SGInput.GetInputName("Skill" + name.GetLastChars(1));
        }
    }
}
