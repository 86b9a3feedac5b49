/*
 * Shows an alert sprite that pulses and can follow an animation bone. On first use, SetIcon fills
 * a sprite pool shared by every instance. It then shows either the normal or the quest object and
 * stores the index and bone scale. Start begins an endless pulse delayed by that index, so SetIcon
 * should run before Start. FixedUpdate places the icon at the PointAbove bone plus an offset, and
 * can rescale it with the main camera.
 */
using TorsaRen;
using UnityEngine;
using TorsaRen.UI;
using DG.Tweening;

public class AlertIcon : SGBehaviour, IDisplay
{
    //Members
    //-------------------
    private static SpritePool sprites;
    [SerializeField] private GameObject normal;
    [SerializeField] private GameObject quest;
	[SerializeField] private bool big = false;
	[SerializeField] private bool compensateCameraZoom = false;
    [SerializeField] private SpriteRenderer icon;
    [SerializeField] private SpriteRenderer frame;
    [SerializeField] private SGAnimation anim;
    [SerializeField] private Transform tweenTarget;
    [SerializeField] private Vector3 offsetFromAnim = Vector3.zero;
    private int index = 0;
    private float bonePositionScale = 1f;

    //  Properties
    public bool ScaleCompensateForCameraZoom { get; set; }
    public SGAnimation Anim { get { return anim; } set { anim = value; } }

    //  Methods
    public void SetIcon(AlertId type, int index = 0, float bonePositionScale = 1f)
    {

        if (sprites == null)
        {
            sprites = new SpritePool("Sprites/AlertIcons/");

            foreach (AlertId t in SGUtils.EnumToArray<AlertId>())
            {
                sprites.Add("Icon" + t);
            }

            // Only Dialog and Quest have Big sprites in the pool.
            sprites.Add("Icon" + AlertId.Dialog + "Big");
            sprites.Add("Icon" + AlertId.Quest + "Big");

        }

        normal.SetActive(type != AlertId.Quest);
        quest.SetActive(type == AlertId.Quest);
        this.bonePositionScale = bonePositionScale;
        this.index = index;
        icon.sprite = sprites.Get("Icon" + type + (big ? "Big" : string.Empty));
        // Indices 0 to 2 leave the frame as it is; 3 and above mirror it horizontally.
        SGExtTransform.SetScaleX(frame.transform, index < 3 ? 1 : -1);
    }

    protected override void Start()
    {
        base.Start();
        if (this.name.Contains("AlertIconCanvas"))
        {
            Debug.Log(this.name + "This is AlertIconCanvas !!!");
        }
        if (tweenTarget == null)
        {
            tweenTarget = this.transform;
        }
        
        // Shrinks to 89% of the current scale over 0.45 s and back, forever; index 2 starts 0.2 s
        // after index 0.
        tweenTarget.DOScale(tweenTarget.localScale * 0.89f, 0.45f).SetEase(Ease.InQuad).
            SetLoops(-1, LoopType.Yoyo).SetDelay(0.1f * this.index);        
    }

    void FixedUpdate()
    {
        if (anim)
        {
            transform.position = (Vector3)anim.GetBonePos("PointAbove", this.bonePositionScale) + offsetFromAnim;
        }
        if (this.compensateCameraZoom)
        {
            // Scale is the orthographic size divided by 5.4: a size of 10.8 gives 2, and 5.4 gives
            // 1.
            transform.localScale = Vector3.one * Camera.main.orthographicSize / 5.4f;
        }
    }
}
