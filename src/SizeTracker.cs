/*
 * Keeps this RectTransform's edges on a source RectTransform plus per-side offsets, in the editor
 * and at runtime, by recomputing offsetMin and offsetMax every frame.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class SizeTracker : MonoBehaviour {

    [SerializeField]
    private RectTransform source;
    [SerializeField]
    private float offsetLeft;
    [SerializeField]
    private float offsetRight;
    [SerializeField]
    private float offsetTop;
    [SerializeField]
    private float offsetBottom;

    private RectTransform rect;

	// Use this for initialization
	void Awake () {
        updateView();
    }
	
	// Update is called once per frame
	void Update () {
        updateView();
	}

    private void updateView()
    {
        if(rect == null)
        {
            // Fetched lazily because edit-mode updates can run before anything else has set it.
            rect = GetComponent<RectTransform>();
        }

        // The copy runs only while the two sizeDelta values differ; a source move that leaves them
        // equal is not followed.
        if (source != null && rect.sizeDelta != source.sizeDelta)
        {
            rect.offsetMin = new Vector2(source.offsetMin.x + offsetLeft, source.offsetMin.y + offsetBottom);
            rect.offsetMax = new Vector2(source.offsetMax.x + offsetRight, source.offsetMax.y + offsetTop);

        }
    }
}
