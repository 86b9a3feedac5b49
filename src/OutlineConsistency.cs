/*
 * Keeps each listed outline's effect distance constant on screen as the object's x scale changes,
 * in edit mode as well as at runtime.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

[ExecuteInEditMode]
public class OutlineConsistency : MonoBehaviour
{
    [SerializeField]
    private NicerOutline[] outlines;
    private Vector2[] valueOrigin;


    void Awake()
    {
        this.setup();
    }

    void setup()
    {
        // Records each distance multiplied by the current x scale; Update divides it back by the x
        // scale.
        this.valueOrigin = new Vector2[this.outlines.Length];
        for (int i = 0; i < this.outlines.Length; i++)
        {
            this.valueOrigin[i] = this.outlines[i].effectDistance * transform.localScale.x;
        }
    }

    void Update()
    {
        // Records again when the array length changes, for example after editing it in the
        // inspector.
        if (this.outlines.Length != this.valueOrigin.Length)
        {
            this.setup();
        }

        for (int i = 0; i < this.outlines.Length; i++)
        {
            // A distance of (2,2) recorded at scale 1 becomes (1,1) at scale 2.
            this.outlines[i].effectDistance = this.valueOrigin[i] * (1 / transform.localScale.x);
        }
    }
}
