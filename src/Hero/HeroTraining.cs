/*
 * Serves as the base for a hero shown during training: Zenject calls Init to hand over the shared
 * HeroBase and TrainingSettings, and Init binds the hero's display to this transform. SetActive
 * switches the hero in and out, calling the virtual setSkin, idle and setSkinBackToNormal hooks
 * that subclasses override. GetHit plays sound, tint, particles and, optionally, a punch rotation
 * or hit animation, and the hit animation returns to idle when it ends.
 */
using DG.Tweening;
using TorsaRen;
using UnityEngine;
using Zenject;

namespace Hero
{
  public abstract class HeroTraining : SGBehaviour
  {
    #region HeroTraining
    protected HeroTraining() { }

    /// <summary>
    /// Set only by activation, so setSkinBackToNormal runs once per activation; deactivating twice,
    /// or before any activation, skips the revert.
    /// </summary>
    private bool activated;

    protected HeroBase hero;
    protected TrainingSettings settings;

    [Inject]
    void Init(HeroBase hero, TrainingSettings settings)
    {
      this.hero = hero;
      this.settings = settings;
      this.hero.Display.Set(transform, new Vector3(), new Vector3(), -999.9f, true);
      this.hero.debugID = "HeroTraining";
    }

    public HeroBase Hero { get { return hero; } }

    public virtual void GetHit(bool rotate = false, bool readAnimation = false)
    {
      Sfx.Play("HitSoul");
      // Killing running tweens and resetting rotation first keeps overlapping hits from stacking
      // punch rotations and drifting away from the neutral angle.
      hero.Anim.transform.DOKill();
      hero.Anim.Display.ResetRotation();

      if (rotate)
      {
        // The sign follows FlipX, so the punch tilts the same way relative to where the hero
        // faces.
        hero.Anim.transform.DOPunchRotation(new Vector3(0, 0, hero.Anim.FlipX ? -8 : 8), 0.32f, 10, 0.5f);
      }

      if (readAnimation)
        hero.Anim.Play("getHit", false, idle);

      hero.Anim.PulseAllSlot(Color.red, 0.8f, 0.3f, Ease.OutFlash);
      Particles.Play(ParticleId.RaceSoulParticle, Center);
      Particles.Play(ParticleId.Hit2, Center);
    }

    public Vector2 Center
    {
      // The height offset scales with localScale.y; for example, scale 0.5 at y = -4 gives a
      // center at y = -2.83.
      get { return new Vector2(transform.position.x, transform.position.y + 2.34f * transform.localScale.y); }
    }

    protected string idleAnimId { get { return AnimHelper.TrySuffix(hero.Anim, "idleFight", hero.Skin.CurrMeleePart); } }
    protected virtual void idle() { hero.Anim.Play(idleAnimId, true); }

    protected virtual void setSkin() { }
    protected virtual void setSkinBackToNormal() { }

    public virtual void SetActive(bool active, bool onlyHideFix = false)
    {
      if (active)
      {
        setSkin();
        idle();
        activated = true;
      }
      else if (activated)
      {
        activated = false;
        setSkinBackToNormal();
      }

      if (onlyHideFix)
      {
        enabled = active;
        // In this mode the object stays active, but with the component disabled it gets no Update,
        // and it is parked off screen at (-20, 20) instead of being hidden.
        transform.position = active ? Display.PosOrigin : new Vector3(-20f, 20f, 0f);
      }
      else
      {
        gameObject.SetActive(active);
      }
    }
    #endregion
  }
}
