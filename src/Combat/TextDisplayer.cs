/*
 * Spawns floating combat texts from a pool of TextPop objects: damage, heals, and skill, ring and
 * bonus announcements. Each method draws a pooled item, sets its text or localization term, colour
 * and size, outlines it and starts a linear or gravity pop. Announcements stack downward through
 * getPopPos so they don't overlap; damage and heal numbers skip that step. Set must be called
 * after CombatUI has assigned Container.
 */
using System.Collections.Generic;
using DG.Tweening;
using Hero;
using I2.Loc;
using TorsaRen;
using UnityEngine;

namespace Combat
{
	public class TextDisplayer
	{
		private readonly Pool<TextPop> pool;

		private readonly TextPop.Factory factory;

		private readonly CombatSettings settings;

		private readonly Quadron DmgMove = new Quadron(3, 4, 4.5f, 6);

		/// <summary>
		/// Style for each damage type. Critical hits get bigger fonts and a 2-unit white second
		/// outline; the other types use a transparent one.
		/// </summary>
		private Dictionary<DmgText, TextData> data = new Dictionary<DmgText, TextData>();

		private TextDisplayer(Pool<TextPop> pool, TextPop.Factory factory, CombatSettings settings)
		{
			this.pool = pool;
			this.factory = factory;
			this.settings = settings;

			data[DmgText.Block] = new TextData(this.settings.Actions.BlockedDmgColor, 40, Vector2.zero, SGColors.Alpha0);
			data[DmgText.Dot] = new TextData(this.settings.Actions.DmgColor, 25, Vector2.zero, SGColors.Alpha0);
			data[DmgText.Normal] = new TextData(this.settings.Actions.DmgColor, 34, Vector2.zero, SGColors.Alpha0);
			data[DmgText.Critic] = new TextData(this.settings.Actions.DmgCriticColor, 52, Vector2.one * 2, Color.white);
			data[DmgText.SuperCritic] = new TextData(this.settings.Actions.DmgCriticColor, 72, Vector2.one * 2, Color.white);
		}

		public static GameObject Container { get; set; }

		public void Set()
		{
			pool.Set(factory, Container);
		}

		private Color outline1Color = Color.black;

		private Vector2 outline1Dist = Vector2.one * 1.5f;

		private Vector3 popDistance = Vector3.up;

		private Vector3 getPopPos(Vector3 pos)
		{
			// Counts active pooled texts flagged PreventOverlap and places the new text 0.5 units
			// lower for each one. With none it sits 0.5 above pos; with two it sits 0.5 below.
			int items = 0;
			foreach (var i in pool.Items)
				if (i.gameObject.activeSelf && i.PreventOverlap)
					items++;

			return pos + (Vector3.up * .5f) + Vector3.down * .5f * items;
		}

		public void Ability(Vector3 pos, SkillId id)
		{
			Sfx.Play("AbilityTrigger");
            Sfx.Play("SkillTrigger", 0.5f);

			pos = getPopPos(pos);

			pool.Draw()
				.SetTerm("HeroSkills/Name/" + id, pos, settings.SkillColor, 33, true)
				.PopLinear(popDistance, .4f, 1.4f, Ease.OutBack)
				.SetOutline1(outline1Color, Vector2.one)
				.SetOutline2(Color.white, Vector2.one*2);
		}

		public void Bonus(Vector3 pos, string term)
		{
			pos = getPopPos(pos);

            pool.Draw()
                .SetTerm(term, pos, settings.BonusColor, 40, true)
				.PopLinear(popDistance, 0.4f, 1.4f, Ease.OutBack)
				.SetOutline1(outline1Color, outline1Dist)
				.SetOutline2(Color.white, Vector2.one*2);
		}

		public void Counter(Vector3 pos)
		{
			pos = getPopPos(pos);

			pool.Draw()
				.SetTerm("Combat/Event/Counter", pos, settings.CounterColor, 42, true)
				.PopLinear(popDistance, .4f, .85f, Ease.OutBack)
				.SetOutline1(outline1Color, outline1Dist)
				.SetOutline2(Color.white, Vector2.one*2);
		}

		public void Damage(DmgText type, Vector3 pos, int direction, float value)
		{
			TextData d = data[type];

			// The drift scales with font size over 60, so a Normal hit (34) moves about 0.57 of
			// the random drift and a SuperCritic (72) moves 1.2. Direction flips the horizontal
			// drift and shifts the start 0.5 to that side, with z reset to 0.
			Vector2 move = new Vector2(DmgMove.X.Rand * direction, DmgMove.Y.Rand) * (d.FontSize / 60f);
			pos = new Vector3(pos.x + direction * .5f, pos.y);

			pool.Draw()
				.SetText(StatsHelper.FormatDmg(value), pos, d.Color, d.FontSize)
				.SetOutline1(outline1Color, outline1Dist)
				.SetOutline2(d.OutlineColor, d.OutlineDist)
				.PopGravity(move, 0.8f);
		}

		/// <summary>
		/// Heal numbers appear at pos without stacking, prefixed with +, and float 0.8 upward.
		/// </summary>
		public void Heal(Vector3 pos, int value)
		{
			pool.Draw()
				.SetText("+" + StatsHelper.FormatDmg(value), pos, settings.Actions.HealColor, 40)
				.SetOutline1(outline1Color, outline1Dist)
				.SetOutline2(Color.white, Vector2.one * 1.2f)
				.PopLinear(Vector3.up * 0.8f, .6f, 1.2f, Ease.OutBack);
		}

		public void Malus(Vector3 pos, string term)
		{
			pos = getPopPos(pos);

			pool.Draw()
				.SetTerm(term, pos, settings.MalusColor, 35, true)
				.PopLinear(popDistance, .5f, 1.7f, Ease.OutBack)
				.SetOutline1(outline1Color, outline1Dist)
				.SetOutline2(Color.red, Vector2.one * 0.8f);
		}

		public void Ring(Vector3 pos, RingEffect ringEffect)
		{
			// A brief slow-motion and a sound go with the ring's localized name.
			SGTime.SlowMotion(0.02f, 0.35f, 0.1f, 0.2f, Ease.OutExpo, Ease.InExpo);

			Sfx.Play("EquipRing");

			string ringName = EquipmentHelper.GetNameTerm(EquipmentHelper.GetRingFromEffect(ringEffect));

			pos = getPopPos(pos);

			pool.Draw()				
				 .SetTerm(ringName, pos, settings.RingColor, 33, true)
				 .PopLinear(popDistance, .4f, 1.4f, Ease.OutBack)
				 .SetOutline1(outline1Color, Vector2.one)
				 .SetOutline2(Color.white, Vector2.one * 2);
		}

		public void SuperMega(Vector3 pos, SkillId id, SkillEvolution evolution)
		{
			// Mega gets stronger slow-motion settings and a font of 65 instead of 50.
			if (evolution == SkillEvolution.Mega)
			{
				SGTime.SlowMotion(0.02f, 0.6f, 0.1f, 0.4f, Ease.OutExpo, Ease.InExpo);
			}
			else
			{
				SGTime.SlowMotion(0.02f, 0.35f, 0.1f, 0.2f, Ease.OutExpo, Ease.InExpo);
			}

			Sfx.Play("SkillTrigger", 0.5f);
			Sfx.Play("Skill" + evolution);

			// The sound name and the localization key are both built from the evolution's enum
			// name.
			string text = Loc.Get("Combat/Event/" + evolution) + " " + Loc.Get("HeroSkills/Name/" + id);
			bool mega = evolution == SkillEvolution.Mega;

			pos = getPopPos(pos);

			pool.Draw()
				.SetText(text.ToUpper(), pos, settings.SkillColor, mega ? 65 : 50, true)
				.PopLinear(popDistance, .5f, mega ? 1.1f : 1.25f, Ease.OutBack)
				.SetOutline1(outline1Color, outline1Dist)
				.SetOutline2(Color.white, Vector2.one * 2);
		}
	}

	internal class TextData
	{
		public readonly Color Color;

		public readonly int FontSize;

		public readonly Vector2 OutlineDist;

		public readonly Color OutlineColor;

		/// <summary>
		/// Note the argument order: outline distance comes before outline colour.
		/// </summary>
		public TextData(Color color, int fontSize, Vector2 outlineDist, Color outlineColor)
		{
			Color = color;
			FontSize = fontSize;
			OutlineColor = outlineColor;
			OutlineDist = outlineDist;
		}
	}
}
