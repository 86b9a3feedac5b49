/*
 * Exposes wind settings entered in the Unity inspector as read-only properties: speed, width,
 * trail color, and scale and interval as Couple values; nothing here computes with them.
 */
using UnityEngine;
using TorsaRen;

public class WindConfig : MonoBehaviour {
    
    [SerializeField]
    private float speed;
    public float Speed { get { return speed; } }

    [SerializeField]
    private float width;
    public float Width { get { return width; } }

    [SerializeField]
    private Color trailColor;
    public Color TrailColor { get { return trailColor; } }

    [SerializeField]
    private Couple scale;
    public Couple Scale { get { return scale; } }

    [SerializeField]
    private Couple interval;
    public Couple Interval { get { return interval; } }
}
