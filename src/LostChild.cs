/*
 * Sets up a child figure from its object name as a filled skeleton animation with a click button
 * drawn over it. Clicking unlocks the matching trophy, plays a catch animation and fades the
 * figure out before disabling it.
 */
using DG.Tweening;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;

public class LostChild : SGBehaviour
{
    [SerializeField]
    private Color      colorFill;
    [SerializeField]
    private float      fillRatio = 0.96f;
    [SerializeField]
    private float      alpha     = 1;
    [SerializeField]
    private SGButton   button;
    [SerializeField]
    private SGAnimation anim;
    
    private TrophyId   id;

    protected override void Start()
    {
        base.Start();
        // The object's name must parse as a TrophyId, which keys the animation, skeleton, sound
        // and unlock.
        id  = name.ToEnum<TrophyId>();
        MeshRenderer rend = GetComponent<MeshRenderer>();
        anim.SortOrderOrigin = rend.sortingOrder;
        anim.SetFromResources(id.Str(), rend.sortingLayerName,
                              ResourcePath.GetSkeleton(id.ToChildGender()));
        anim.FillAllSlots(colorFill, fillRatio);
        anim.SetAlpha(alpha);
        button.ActiveSfx            = false;
        button.Clicked             += onClick;
        button.Canvas.sortingLayerName = rend.sortingLayerName;
        // One order above the renderer, so the button canvas sorts over the animation.
        button.Canvas.sortingOrder     = rend.sortingOrder + 1;
        
        // The figure stays hidden once its trophy is unlocked or while the tutorial runs.
        gameObject.SetActive(!(Trophy.IsUnlocked(id) || Tutorial.Running));
    }

    private void deactivate()
    {
        gameObject.SetActive(false);
    }

    private void onClick(SGButton b)
    {
        Trophy.Unlock(id);
        anim.CancelFill();
        anim.Play("catch", false);
        // The object is deactivated only after the 2.5 s fade finishes.
        anim.Fade(alpha, 0, 2.5f, Ease.InCirc, deactivate);
        Sfx.Play(id.ToChildGender(), 1, null, 0.3f);
        SteamAPI.SubmitChildren();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The handler is detached only if the button still exists.
        if (button)
        {
            button.Clicked -= onClick;
        }
    }
}
