using UnityEngine;

namespace TorsaRen
{
    /// <summary>
    /// Hides its object as soon as it loads. Awake does not run again while the object stays
    /// inactive.
    /// </summary>
    public class DesactiveOnAwake : SGBehaviour
    {
        // Override monobehaviour

        // Awake is called when the script instance is being loaded.
        protected override void Awake()
        {
            base.Awake();
            gameObject.SetActive(false);
            
            Debug.Log("HEHE ! Deactivate");
        }
    }
}
