/*
 * Shows a tutorial-style overlay that marks where the player must click. A Show overload places
 * the overlay at a world position or a transform, scales the blocker rect and pops in the Pointer.
 * The Pointer is injected through Zenject's Init, which parents it to this element's Rect at a
 * fixed offset and hides it until it is needed. Awake subscribes to SceneManager.sceneLoaded and
 * OnDestroy removes it, so any scene load closes the overlay. Pointer shows itself with a looping
 * diagonal bob and a fade that starts its particles, and PopOut kills those tweens before fading
 * out and disabling.
 */
using DG.Tweening;
using TorsaRen.UI;
using TorsaRen;
using UnityEngine;
using Zenject;
using UnityEngine.SceneManagement;

public class ForceClick : SGUIElement
{
    [SerializeField]
    private RectTransform blockers;

    public Vector2 Back, BoxOutside, BoxEquipment, BoxOutsideOrEquipment, ButtonRed, HeroAvatar, HeroMenuTab, StageCombat, StageTown, StatsCard, TrainingCard, WeaponCard;

    private Transform transformToPoint;
    private Pointer pointer;



    //  PROPERTIES

    public RectTransform Blockers => blockers;
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened ForceClick.
    /// </summary>
    public static ForceClick Instance { get; private set; }



    //  FUNCTIONS

    [Inject]
    private void Init(Pointer pointer)
    {
        this.pointer = pointer;
        // Pointer.Set ends by disabling the pointer, so it stays hidden until Show calls PopIn.
        pointer.Set(Rect, new Vector2(0.54f, -0.57f), Vector2.one);
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;

        // The overlay starts hidden; only a Show call enables it.
        Disable();
        SceneManager.sceneLoaded += onSceneLoaded;
    }

    protected override void OnDestroy()
    {
        // sceneLoaded is a static event, so leaving the handler attached would keep calling Close
        // on a destroyed object.
        SceneManager.sceneLoaded -= onSceneLoaded;
    }

    public void Close()
    {
        pointer.PopOut();
        Disable();
    }

    private void onSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Close();
    }

    public void Show(Vector3 pos, Vector3 scale, float delay = 0f, bool showPointer = true)
    {
        // Settings
        Enable();
        Rect.position = pos;
        blockers.localScale = scale;
        blockers.gameObject.SetActive(true);

        // Pointer
        if (showPointer) pointer.PopIn(true, delay);
        else pointer.Disable();
    }

    /// <summary>
    /// Moves to the transform's position now and reads it again once the delay has passed, which
    /// picks up any movement during that time. Only this overload sets transformToPoint, which
    /// updatePosition reads.
    /// </summary>
    public void Show(Transform transformToPoint, Vector3 scale, float delay = 0f)
    {
        // Settings
        this.transformToPoint = transformToPoint;
        Enable();
        Rect.position = transformToPoint.position;
        blockers.localScale = scale;
        blockers.gameObject.SetActive(true);

        // Pointer
        pointer.PopIn(true, delay);

        // Update Position
        DOVirtual.DelayedCall(delay, updatePosition);
    }

    private void updatePosition()
    {
        Rect.position = transformToPoint.position;
    }
}

public class Pointer : SGUIElement
{
    private ParticleSystem particles;

    protected override void Awake()
    {
        base.Awake();
        particles = gameObject.GetComponentNamed<ParticleSystem>("Particles", true);
        particles.Stop();
    }

    public void Set(RectTransform parent, Vector2 pos, Vector2 size)
    {
        // Show/Hide control
        Display.Set(parent, pos, default, -999.9f);
        // Stops running tweens before resizing and hiding, so an earlier PopIn loop cannot keep
        // moving the hidden pointer.
        Image.DOKill();
        Rect.DOKill();
        Image.rectTransform.sizeDelta = size;
        Disable();
    }

    public void PopIn(bool withParticle = false, float delay = 0f)
    {
        // Show/Hide control
        Display.Reset();
        Image.DOKill();
        Rect.DOKill();
        Enable();

        // Cursor
        float xy = Image.rectTransform.sizeDelta.x * 0.15f;
        Rect.DOLocalMove(Display.PosOrigin + new Vector3(xy, -xy), 0.3f).SetEase(Ease.OutQuad).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
        // The delay applies only to the fade: the bob starts at once, and the particles start only
        // after the fade completes.
        Fade(0f, 1f, 0.25f).SetDelay(delay).OnComplete(particles.Play);
    }

    public void PopOut()
    {
        // Kill 
        Image.DOKill();
        // Killing first stops the infinite bob; Disable runs only after the 0.05 s fade ends.
        Rect.DOKill();

        // OFF
        Fade(-1f, 0f, 0.05f).OnComplete(Disable);
    }
}
