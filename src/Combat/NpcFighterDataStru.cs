using System.Collections.Generic;

namespace Combat
{
	/// <summary>
	/// One enemy kind's combat record: race, health and power multipliers, attack sound, the
	/// action pattern it loops through and its resistances. The builder methods return the record.
	/// </summary>
	public class NpcFighterDataStru
	{
		/// <summary>
		/// Share of the damage of a resisted element that is taken away.
		/// </summary>
		public const float ElementResist = 0.5f;

		public NpcFighterDataStru(Race race, int health, int power, SfxAtk sfxAtk)
		{
			Race = race;
			Health = health;
			Power = power;
			SfxAtk = sfxAtk;
			Scaled = true;
			Resistance = new Resistance();
			Pattern = new List<ActionId>();
		}

		public Race Race { get; private set; }
		public int Health { get; private set; }
		public int Power { get; private set; }
		public SfxAtk SfxAtk { get; private set; }
		/// <summary>
		/// False for named fighters, whose size is not raised when they come as a boss.
		/// </summary>
		public bool Scaled { get; private set; }
		public Resistance Resistance { get; private set; }
		public List<ActionId> Pattern { get; private set; }

		public NpcFighterDataStru Action(params ActionId[] actions)
		{
			Pattern = new List<ActionId>(actions);
			return this;
		}

		public NpcFighterDataStru Resist(Element element)
		{
			Resistance.Set(element, ElementResist);
			return this;
		}

		/// <summary>
		/// Resisted statuses never land.
		/// </summary>
		public NpcFighterDataStru Resist(params StatusId[] ids)
		{
			foreach (StatusId id in ids)
			{
				Resistance.Set(id, 1);
			}
			return this;
		}

		public NpcFighterDataStru Unscaled()
		{
			Scaled = false;
			return this;
		}
	}
}
