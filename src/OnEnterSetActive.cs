/*
 * Shows a GameObject while the pointer is over this UI element and hides it when the pointer
 * leaves, starting from the startActive state set in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnEnterSetActive : UIBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    [Tooltip("GameObject to activate when rollover this.")]
    private GameObject go;
    [SerializeField]
    private bool startActive;

    protected override void Awake()
    {
        base.Awake();

        this.go.SetActive(this.startActive);
    }

    public void OnPointerEnter(PointerEventData pData)
    {
        this.go.SetActive(true);
    }

    public void OnPointerExit(PointerEventData pData)
    {
        this.go.SetActive(false);
    }
}
