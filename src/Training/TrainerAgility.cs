/*
 * Drives the agility-training opponent. Load picks a random direction, plays its loading animation
 * and starts the spinning loop. Attack then uses that stored direction once, or, if nothing was
 * loaded, picks a random one, and publishes it as AttackDirection before playing the matching
 * attack animation. Switch toggles the side the trainer stands on and plays a roll.
 */
using DG.Tweening;
using TorsaRen;
using UnityEngine;

namespace Training
{
  public class TrainerAgility : Trainer
  {
    #region TrainerAgility
    public enum AtkDirection { Front, Down, Up };

    /// <summary>
    /// Null or empty means nothing is loaded; Attack clears it after use, so each Load feeds
    /// exactly one attack.
    /// </summary>
    string loadedDirection;

    public string AttackDirection { get; private set; }

    public float SwitchDuration { get { return Anim.GetAnimation("roll").Duration; } }
    public bool Switched { get; private set; }
    public Vector2 Center
    {
      // Like HeroTraining.Center, this multiplies the offset by localScale.y.
      get { return new Vector2(transform.position.x, transform.position.y + 2.34f * transform.localScale.y); }
    }

    protected override void Start()
    {
      base.Start();
      // The trainer starts flipped so that it faces the hero.
      Anim.FlipX = true;
    }

    public void Attack(float timeScale, bool allDirection)
    {
      Sfx.StopLoop("Spinning");
      if (loadedDirection != string.Empty && loadedDirection != null)
      {
        AttackDirection = loadedDirection;
        loadedDirection = string.Empty;

      }
      else
      {
        // With allDirection false only Up or Down can come up, on a coin flip; with true any of
        // Front, Down or Up can, and the name is appended to "attackAgility".
        AttackDirection = allDirection ? SGUtils.RandInEnum<AtkDirection>().Str() :
          Maths.FlipCoin ? AtkDirection.Up.Str() : AtkDirection.Down.Str();
      }

      Anim.Play("attackAgility" + AttackDirection, false, Idle, timeScale, true);
    }

    public void GetHit()
    {
      Sfx.Play("HitSoul");
      Anim.Play("getHit", false, Idle);
      Anim.PulseAllSlot(Color.red, 0.8f, 0.3f, Ease.OutFlash);
      Particles.Play(ParticleId.RaceSoulParticle, Center);
      Particles.Play(ParticleId.Hit2, Center);
    }

    public void Load()
    {
      Anim.PulseAllSlot(Color.white, 0.5f, 0.38f);

      loadedDirection = SGUtils.RandInEnum<AtkDirection>().Str();
      Anim.Play("attackLoad" + loadedDirection, true);
      Sfx.PlayLoop("Spinning");
    }

    public void Prompt()
    {
      Sfx.Play("BlockIn");
      Anim.Play("blockIdle", true);
    }

    public void Switch()
    {
      // Every call inverts the side; the roll plays once, then returns to Idle.
      Switched = !Switched;
      Anim.Play("roll", false, Idle, 1f, true);
    }
    #endregion
  }
}
