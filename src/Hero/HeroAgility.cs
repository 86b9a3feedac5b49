using DG.Tweening;
using TorsaRen;

using UnityEngine;

namespace Hero
{
  /// <summary>
  /// Hero in agility training: a melee lunge and dodges driven by the arrow keys.
  /// </summary>
  public class HeroAgility : HeroTraining
  {
    #region HeroAgility
    private const float OffsetAttackX = 2.4f;

    private bool switched;
    private float timeScale;

    public float AnimProgress { get { return hero.Anim.Progress; } }
    /// <summary>
    /// Only valid while a "dodge..." animation is current; it strips that prefix, e.g. "dodgeUp"
    /// gives "Up".
    /// </summary>
    public string DodgeDirection { get { return hero.Anim.CurrAnimID.Substring("dodge".Length); } }

    public bool Dodging { get; private set; }

    protected override void Start()
    {
      base.Start();
      hero.Anim.SetFromResources(name, "fighters", "Animation/Character/Soul/Soul_SkeletonData", transform);
      // Dodging is cleared only by this animation event, so a dodge cut short without it leaves
      // Dodging true.
      hero.Anim.AddEventAction("dodgeEnd", onEndDodge);
      // Dodge animations play 1.3 times faster.
      timeScale = 1.3f;
    }

    public void Attack()
    {
      // The lunge follows facing, mirrored when switched, and is drawn above the trainer until
      // Update returns the hero home.
      hero.Anim.Play("trainAttackMelee" + 1, false, idle);
      hero.Anim.SortOrder = 15;
      transform.DOMoveX(transform.position.x + OffsetAttackX * (switched ? -1 : 1), 0.1f);
    }

    void dodge(string direction)
    {
      Dodging = true;
      Sfx.Play("Dodge");
      hero.Anim.Play(direction, false, idle, timeScale);
    }

    void onEndDodge()
    {
      Dodging = false;
    }

    protected override void setSkin()
    {
      hero.Skin.SetAttachment("Weapon", hero.EquipState.GetBest("Sword").Attachment);
      hero.Skin.Apply(hero.Anim);
    }

    protected override void setSkinBackToNormal()
    {
      hero.Skin.RevertAttachment("Weapon");
      hero.Skin.Apply(hero.Anim);
    }

    public void Switch(bool switched)
    {
      this.switched = switched;
      hero.Anim.FlipX = this.switched;
    }

    void Update()
    {
      // Once the attack ends, the hero is tweened back to the origin. The position check stops the
      // tween from restarting every frame once it is there.
      if (!hero.Anim.IsPlaying("trainAttackMelee" + 1))
      {
        if (transform.position != Display.PosOrigin)
        {
          transform.DOMove(Display.PosOrigin, 0.1f);
          hero.Anim.SortOrder = 0;
        }
      }

      // Input is read only when the current animation can be interrupted.
      if (hero.Anim.CanBeCut)
      {
        #region dodge
        if (SGInput.GetDown("Right", true))
        {
          // Only the arrow key that points away from the trainer triggers a front dodge, which
          // depends on the switched side: the trainer stands to the right until switched.
          if (switched)
          {
            dodge("dodgeFront");
          }
        }
        else if (SGInput.GetDown("Left", true))
        {
          if (!switched)
          {
            dodge("dodgeFront");
          }
        }
        else if (SGInput.GetDown("Up", true))
        {
          // Up and Down are mapped to the opposite dodge animations: each key moves away from
          // the attack that the animation is named after.
          dodge("dodgeDown");
        }
        else if (SGInput.GetDown("Down", true))
        {
          dodge("dodgeUp");
        }
        #endregion
      }
    }
    #endregion
  }
}
