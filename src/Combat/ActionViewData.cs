/*
 * Builds a lookup of how each action looks and sounds, plus two small tables for status tick
 * colours and race hit particles. The constructor gives every ActionId a default record, then
 * overwrites groups of ids in order, so a later step wins over an earlier one. set fills a
 * record's start and landing fields and returns it, so Proj can be chained on to add projectile
 * data. Get reads the finished table, while GetHitColor and GetRaceParticles build new values on
 * each call.
 */
using System;
using System.Collections.Generic;
using TorsaRen;
using UnityEngine;

namespace Combat
{
	/// <summary>
	/// How an action looks and sounds: sounds and particles when it starts (Init) and when it lands
	/// (Happen), its hit strength, and its projectile if it shoots one.
	/// </summary>
	public class ActionFxDataStru
	{
		public string sfxInit = string.Empty;
		public string sfxHappen = string.Empty;
		public ParticleId particleInit;
		public ParticleId particleHappen;
		/// <summary>
		/// Ids that are never configured keep P1; the last loop of the constructor lowers some of
		/// them to P0.
		/// </summary>
		public HitPower hitPower = HitPower.P1;
		/// <summary>
		/// Shows the impact even when the hit misses.
		/// </summary>
		public bool alwaysShowImpact;
		/// <summary>
		/// Every record carries projectile data, even for actions that shoot nothing; the default
		/// impact is None.
		/// </summary>
		public ProjFxDataStru projData = new ProjFxDataStru();

		/// <summary>
		/// Replaces projData with a fresh record, so shootParticle falls back to its default; it
		/// returns the same record so it can be chained after set.
		/// </summary>
		public ActionFxDataStru Proj(string sfxShoot, float speed, Projectile.Impact impact, bool fromScale = false)
		{
			projData = new ProjFxDataStru { sfxShoot = sfxShoot, speed = speed, impact = impact, fromScale = fromScale };
			return this;
		}
	}

	public class ProjFxDataStru
	{
		public string sfxShoot = string.Empty;
		public ParticleId shootParticle;
		public float speed = 20;
		/// <summary>
		/// The projectile grows from nothing as it leaves.
		/// </summary>
		public bool fromScale;
		public Projectile.Impact impact = Projectile.Impact.None;
	}

	/// <summary>
	/// Effect table of every action, hit colours of the statuses and particles of each race.
	/// </summary>
	public class ActionViewData
	{
		/// <summary>
		/// The constructor fills this for every enum value, so Get finds a record for any defined
		/// ActionId.
		/// </summary>
		private readonly Dictionary<ActionId, ActionFxDataStru> data = new Dictionary<ActionId, ActionFxDataStru>();

		public ActionViewData()
		{
			// Each id needs a record before the group steps run, because set and the direct field
			// writes index data[id] and would throw on a missing key.
			foreach (ActionId id in Enum.GetValues(typeof(ActionId)))
			{
				data[id] = new ActionFxDataStru();
			}

			// AtkBowCounter is also in the hit power loop below, which raises its P1 to P3 while
			// keeping the arrow projectile set here.
			foreach (ActionId id in new[] { ActionId.AtkBow, ActionId.AtkBowCounter, ActionId.AtkBowFire, ActionId.AtkBowPoison, ActionId.Poison, ActionId.PoisonSuper, ActionId.PoisonMega, ActionId.OmnisoulBow })
			{
				set(id, Sfx.Combat.BowDraw, ParticleId.None, Sfx.Combat.ArrowHit, ParticleId.None, HitPower.P1).Proj(Sfx.Combat.BowShoot, 30, Projectile.Impact.Arrow);
			}
			foreach (ActionId id in new[] { ActionId.AtkBowCritic, ActionId.AtkBowCriticTriple })
			{
				set(id, Sfx.Combat.BowDraw, ParticleId.None, Sfx.Combat.ArrowHitCritic, ParticleId.None, HitPower.P3).Proj(Sfx.Combat.BowShootCritic, 40, Projectile.Impact.Arrow);
			}
			// This comes after the bow loop because set writes particleHappen and would reset it
			// to None.
			data[ActionId.AtkBowFire].particleHappen = ParticleId.HitFire;
			foreach (ActionId id in new[] { ActionId.AtkThrow, ActionId.AtkThrowConfusion, ActionId.AtkThrowSpear })
			{
				set(id, string.Empty, ParticleId.None, Sfx.Combat.ThrowingHit, ParticleId.None, HitPower.P1).Proj(Sfx.Combat.SwingShort, 25, Projectile.Impact.Throw);
			}
			// These ids only get their hit power raised; their other fields stay as already set.
			foreach (ActionId id in new[] { ActionId.AtkMeleeCritic, ActionId.AtkMeleeCriticAlt, ActionId.AtkMeleeCounter, ActionId.AtkBowCounter, ActionId.GreatSpecial })
			{
				data[id].hitPower = HitPower.P3;
			}
			data[ActionId.AtkMeleeFire].particleHappen = ParticleId.HitFire;

			// Index 0 is empty so the base action's sounds get no suffix: evo 2 gives FireballHit
			// + "Mega".
			string[] evoName = { string.Empty, "Super", "Mega" };
			// Adds evo to the base id, particle and hit power, so evo 2 on Fireball uses
			// ActionId.Fireball + 2, ParticleId.ExplosionFireball + 2 and HitPower.P4; each
			// evolved id must directly follow its base id in the enum.
			for (int evo = 0; evo < 3; evo++)
			{
				set(ActionId.Fireball + evo, Sfx.Combat.FireballInit, ParticleId.LoadFireball, Sfx.Combat.FireballHit + evoName[evo], ParticleId.ExplosionFireball + evo, HitPower.P2 + evo)
					.Proj(Sfx.Combat.SpellShoot + evoName[evo], 15, Projectile.Impact.Magic, true);
				set(ActionId.Thunder + evo, Sfx.Combat.ThunderInit, ParticleId.LoadThunder, Sfx.Combat.ThunderHit + evoName[evo], ParticleId.None, HitPower.P2 + evo);
				set(ActionId.Bash + evo, string.Empty, ParticleId.None, Sfx.Combat.SlamSmall, ParticleId.GroundHitRock, HitPower.P2 + evo);
				set(ActionId.Heal + evo, Sfx.Combat.SpellInit, ParticleId.LoadWhite, string.Empty, ParticleId.None, HitPower.P0);
				set(ActionId.Shield + evo, Sfx.Combat.SpellInit, ParticleId.LoadBlue, string.Empty, ParticleId.None, HitPower.P0);
			}

			foreach (ActionId id in new[] { ActionId.BlueBall, ActionId.StaffSpecial, ActionId.OmnisoulMagic })
			{
				set(id, Sfx.Combat.SoulMissileInit, ParticleId.LoadBlue, Sfx.Combat.SoulMissileHit, ParticleId.ExplosionBlueSmall, HitPower.P2).Proj(Sfx.Combat.SoulMissileShoot, 15, Projectile.Impact.Magic, true);
			}
			set(ActionId.PoisonBolt, Sfx.Combat.SpellInit, ParticleId.LoadPoison, Sfx.Combat.SpellHit, ParticleId.None, HitPower.P1).Proj(Sfx.Combat.SpellShoot, 15, Projectile.Impact.Magic, true);
			set(ActionId.BlueMeteorCritic, Sfx.Combat.SpellInit, ParticleId.LoadMeteor, Sfx.Combat.FireballHitMega, ParticleId.ExplosionMeteor, HitPower.P4).Proj(Sfx.Combat.SpellShootMega, 12, Projectile.Impact.Magic, true);
			set(ActionId.BlueFlame, Sfx.Combat.SpellInit, ParticleId.LoadBlue, Sfx.Combat.FireballHit, ParticleId.ExplosionFireSmall, HitPower.P2);
			set(ActionId.Eathquake, string.Empty, ParticleId.None, Sfx.Combat.SlamBig, ParticleId.GroundHitRockHuge, HitPower.P4).alwaysShowImpact = true;
			set(ActionId.SelfExplodeMega, string.Empty, ParticleId.None, Sfx.Combat.SlamShatter, ParticleId.ExplosionFireNova, HitPower.P5).alwaysShowImpact = true;

			foreach (ActionId id in new[] { ActionId.Confusion, ActionId.Curse, ActionId.Weak, ActionId.WeakAll, ActionId.BurnSelf, ActionId.CureAlly,
				ActionId.HealAlly, ActionId.HealAllAllies, ActionId.HealCureAlly, ActionId.HealCureAllAllies, ActionId.Regen, ActionId.RegenAlly, ActionId.RegenAllAllies,
				ActionId.ShieldAlly, ActionId.ShieldAllAllies, ActionId.Strong, ActionId.StrongAlly, ActionId.StrongAllAllies })
			{
				set(id, Sfx.Combat.WitchSpell, ParticleId.LoadWhite, string.Empty, ParticleId.None, HitPower.P0);
			}
			foreach (ActionId id in new[] { ActionId.Potion1, ActionId.Potion2, ActionId.Potion3 })
			{
				set(id, Sfx.Combat.PotionOpen, ParticleId.None, id.ToString(), ParticleId.None, HitPower.P0);
			}
			// This must come after the potion loop, which sets particleHappen to None.
			data[ActionId.Potion2].particleHappen = ParticleId.PotionReset;
			foreach (ActionId id in new[] { ActionId.Block, ActionId.Dodge, ActionId.Wait, ActionId.Flute })
			{
				data[id].hitPower = HitPower.P0;
			}
		}

		/// <summary>
		/// Overwrites the fields of the existing record rather than replacing it, so projData set
		/// by an earlier Proj call survives.
		/// </summary>
		private ActionFxDataStru set(ActionId id, string sfxInit, ParticleId particleInit, string sfxHappen, ParticleId particleHappen, HitPower hitPower)
		{
			ActionFxDataStru fx = data[id];
			fx.sfxInit = sfxInit;
			fx.particleInit = particleInit;
			fx.sfxHappen = sfxHappen;
			fx.particleHappen = particleHappen;
			fx.hitPower = hitPower;
			return fx;
		}

		public ActionFxDataStru Get(ActionId id)
		{
			// Throws KeyNotFoundException only for a value outside the ActionId enum.
			return data[id];
		}

		/// <summary>
		/// The pulse a fighter takes when one of its statuses ticks.
		/// </summary>
		public FlashColorDataStru GetHitColor(StatusId id)
		{
			// Burn and Poison pulse at alpha 0.8, Regen and any other status weaker at 0.6; every
			// pulse lasts 0.3.
			switch (id)
			{
				case StatusId.Burn:
					return new FlashColorDataStru(new Color(1f, 0.45f, 0f, 0.8f), 0.3f);
				case StatusId.Poison:
					return new FlashColorDataStru(new Color(0.45f, 1f, 0.2f, 0.8f), 0.3f);
				case StatusId.Regen:
					return new FlashColorDataStru(new Color(0.5f, 1f, 0.6f, 0.6f), 0.3f);
				default:
					return new FlashColorDataStru(new Color(1f, 1f, 1f, 0.6f), 0.3f);
			}
		}

		/// <summary>
		/// Extra particles when a fighter of this race is hit.
		/// </summary>
		public ParticleId[] GetRaceParticles(Race race)
		{
			// Races without particles get an empty array rather than null, so callers can loop
			// over the result directly.
			switch (race)
			{
				case Race.Beast:
					return new[] { ParticleId.RaceBeastParticle };
				case Race.GreenSkin:
					return new[] { ParticleId.RaceGreenskinParticle };
				case Race.Soul:
					return new[] { ParticleId.RaceSoulParticle };
				case Race.Rock:
					return new[] { ParticleId.HitRock };
				default:
					return new ParticleId[0];
			}
		}
	}
}
