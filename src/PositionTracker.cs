/*
 * Each frame, moves this object toward a target by a share of the remaining x/y gap, so the motion
 * eases as it gets closer. The share is speed times SGTime.SmoothScaled, and z is not changed.
 * Tracking stops while the left mouse button is held if pauseWhenMouseDown is set.
 */
using TorsaRen;
using UnityEngine;

public class  PositionTracker  :  SGBehaviour 
{
    [SerializeField] private Transform target;
    /// <summary>
    /// For example, with speed 5 and SGTime.SmoothScaled at 0.02, one frame covers a tenth of the
    /// gap: a 10-unit gap means a 1-unit step.
    /// </summary>
    [SerializeField] [Range(0, 100)] private float speed;
    [SerializeField] private bool pauseWhenMouseDown;

    #region Property
    public Transform Target
    {
        get { return target; }
        set { target = value; }
    }
    #endregion
    #region Method
    
    // Event
    void Update()
    { 
        // If active
        if (target != null)
            if(!pauseWhenMouseDown || !Input.GetMouseButton(0))
                transform.position += SGTime.SmoothScaled * speed * new Vector3(target.transform.position.x - transform.position.x, target.transform.position.y - transform.position.y);
    }
    #endregion
}
