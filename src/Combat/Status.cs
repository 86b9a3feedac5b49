using System.Collections.Generic;

namespace Combat
{
	/// <summary>
	/// A status an action gives: Duration in turns, Chance as a percentage (0 to 100).
	/// </summary>
	public class Status
	{
		public static readonly Status Poison = new Status(StatusId.Poison, 3, 100);
		public static readonly Status Regen5 = new Status(StatusId.Regen, 5, 100);
		public static readonly Status Strong = new Status(StatusId.Strong, 3, 100);

		public Status(StatusId id, int duration, float chance)
		{
			Id = id;
			Duration = duration;
			Chance = chance;
		}

		public StatusId Id { get; private set; }
		public int Duration { get; private set; }
		public float Chance { get; private set; }
	}

	/// <summary>
	/// An extra effect of an action (cure, dispel, death, heal, ...), Chance as a percentage.
	/// </summary>
	public class Property
	{
		public Property(PropId id, float chance = 100)
		{
			Id = id;
			Chance = chance;
		}

		public PropId Id { get; private set; }
		public float Chance { get; private set; }
	}

	/// <summary>
	/// Ratios from 0 to 1: for an element, the share of damage taken away; for a status, the chance
	/// to resist it (1 always resists). Anything unset is 0.
	/// </summary>
	public class Resistance
	{
		private readonly Dictionary<Element, float> elements = new Dictionary<Element, float>();
		private readonly Dictionary<StatusId, float> status = new Dictionary<StatusId, float>();

		public float Get(Element id)
		{
			float value;
			return elements.TryGetValue(id, out value) ? value : 0;
		}

		public float Get(StatusId id)
		{
			float value;
			return status.TryGetValue(id, out value) ? value : 0;
		}

		public void Set(Element id, float value) { elements[id] = value; }
		public void Set(StatusId id, float value) { status[id] = value; }
	}
}
