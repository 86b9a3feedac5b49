/*
 * A button whose click runs the base handling, then quits the application.
 */
namespace TorsaRen.UI
{
    using UnityEngine;

    public class ButtonQuit : SGButton
    {
        protected override void Click()
        {
            base.Click();
            Application.Quit();
        }
    }
}
