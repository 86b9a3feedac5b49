using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Zenject;
using Training;
using TorsaRen;
using TorsaRen.UI;

/// <summary>
/// A black ball that follow another ball, no matter what.
/// </summary>
public class BlackBall : SGBehaviour
{
    /// <summary>The ball curve for it's lifespan</summary>
    /*<info level="advenced">This curve determine the size of the ball depending on it's state</info>*/
    [SerializeField]
    AnimationCurve sizeOverLifespan;

    // The force added when updating the ball position

        /*<info level="intermediate">The speed the blall follow the other</info>*/
        [SerializeField]
        float updateForceCoef;

    /// <summary>Length of ball's lifespan</summary>
    /*<info level="advenced">After it's given amount of seconds, the ball component get disabled and turned off</info>*/
    [SerializeField]
    float lifeSpanMax;

    /// <summary>Maximum speed</summary>
    /*<info level="advenced">The velocity cannot exceed this limit</info>*/
    [SerializeField]
    float velocityMax;

    /// <summary> how may second the black ball match the other ball position in the future</summary>
    [SerializeField]
    float anticipationCoef;


    float scaleOrigin;

    ParticleSystem particles;
    CircleCollider2D coll;

    public Rigidbody2D Rigid { get; private set; }
    
    protected override void Awake()
    {
        base.Awake();

        // Get the components
        Rigid = GetComponent<Rigidbody2D>();
        coll = GetComponent<CircleCollider2D>();
        particles = GetComponentInChildren<ParticleSystem>(true);
        
        // Fire runs on Awake, so the shadow ball starts chasing as soon as it exists, unlike
        // SoulceryBall which starts stopped.
        Fire();
    }

    /// <summary>
    /// Fire the ball within the track
    /// </summary>
    public void Fire()
    {
        // Start the particle system
        particles.Play();

        // Activate the collider
        coll.enabled = true;

        // Activate the ball
        enabled = true;

        Rigid.velocity = Vector2.zero;
        Rigid.WakeUp();
    }

    /// <summary>
    /// Stop the ball
    /// </summary>
    void Stop()
    {
        // Stop the particle system
        particles.Stop();

        // Turn off the collider
        coll.enabled = false;

        // Disable the ball
        enabled = false;

        // Unapply any physics reaction
        Rigid.Sleep();
    }

	void Update()
	{

		// Each axis is clamped on its own, so the diagonal speed can reach about 1.41 times
		// velocityMax.
		Rigid.velocity = new Vector2(
            TorsaRen.Maths.Limit(Rigid.velocity.x, velocityMax),
            TorsaRen.Maths.Limit(Rigid.velocity.y, velocityMax)
        );
        
    }

    void FixedUpdate()
    {
		// With no player ball in the scene, the shadow ball gets no force and only drifts.
		if(!SoulceryBall.Instance){ return; }

        // When alternate is off, it aims ahead of the player ball: velocity 4 and anticipationCoef
        // 0.5 put the aim 2 units in front of it.
        var targetPos =  alternate
            ? SoulceryBall.Instance.transform.position
            : SoulceryBall.Instance.transform.position + (Vector3)SoulceryBall.Instance.Rigid.velocity*anticipationCoef*1;
        // An impulse every physics step with a constant size means only the direction follows the
        // target; velocityMax is the only limit on speed.
        Rigid.AddForce(
            (targetPos - transform.position).normalized * updateForceCoef,
            ForceMode2D.Impulse
        );
        
    }

    [SerializeField]
    bool alternate;
}
