/*
 * Tracks each equipment piece the hero can have: whether it is owned, its level, a new-flag and a
 * rarity. Pieces live in a dictionary keyed by part name followed by set name, such as "Body" +
 * "Basic". State must be assigned before any query, since every method reads it; DefaultState
 * builds a fresh starting table, which DebugReset installs. Queries scan State for best levels,
 * locked pieces and unseen items. Unlock and SetLevel change entries in place, and Unlock raises
 * the Unlocked event for listeners such as the hero avatar. EquipmentNews carries the per-category
 * unseen flags that GetNews collects.
 */
using TorsaRen;
using System;
using System.Collections.Generic;

namespace Hero
{
	public class EquipmentState 
	{
		public EquipmentState()
		{

		}

		/// <summary>
		/// Methods that index this table directly throw KeyNotFoundException for an absent key, so
		/// every part-plus-set combination they use must be present.
		/// </summary>
		public Dictionary<string, EquipmentPieceState> State 
		{
			get;
			set;
		}

		public Dictionary<string, EquipmentPieceState> DefaultState
		{
			get
			{
				// Builds a new dictionary on every read, so callers get an independent table. Each
				// part in SetPart.AllPart gets one entry per SetId name, with a level equal to the
				// name's 1-based position in Enum.GetNames; the second set name, for example,
				// gives level 2 to all its parts.
				var temp = new Dictionary<string, EquipmentPieceState>(); 
				var i = 1;
				foreach (var name in Enum.GetNames(typeof(SetId)))
				{
					foreach (var part in SetPart.AllPart)
					{
						temp[part + name] = new EquipmentPieceState(level: i, owned: false);
					}
					++i;
				}
				// The default weapon is keyed by its bare name, at level 0 and already owned; Add,
				// unlike the indexer above, throws if the loop already produced this key.
				temp.Add(HeroSkinDefault.DefaultWeapon, new EquipmentPieceState(level:0,owned:true));
				// Adding an enum to a string uses its name, so these keys match the ones built
				// from Enum.GetNames. The Basic set starts with body, foot, hand, shoulder, bow
				// and throw owned; its helmet, shield, melee and ring pieces stay locked.
				temp["Body" + SetId.Basic].Owned = true;
				temp["Foot1" + SetId.Basic].Owned = true;
				temp["Hand1" + SetId.Basic].Owned = true;
				temp["Shoulder1" + SetId.Basic].Owned = true;
				temp["Bow" + SetId.Basic].Owned = true;
				temp["Throw" + SetId.Basic].Owned = true;
				return temp;
			}
		}

		public event Action Unlocked;

		/// <summary>
		/// Returns null rather than throwing for an unknown key, so callers that read a property
		/// from the result must handle that case.
		/// </summary>
		public EquipmentPieceState Get(string attachmentId)
		{
			if(State.ContainsKey(attachmentId))
				return State[attachmentId];

			return null;
		}

		/// <summary>
		/// Keeps the strictly highest level among owned entries whose key starts with the part. A
		/// tie keeps whichever entry was enumerated first, and levels of 0 or below never win. If
		/// nothing qualifies, the default EquipmentIds is returned; otherwise the set comes from
		/// EquipmentHelper.GetSet on the winning key.
		/// </summary>
		public EquipmentIds GetBest(string part)
		{
			var res = new EquipmentIds();
			var bestLevel = 0; 
			foreach (var temp in State)
			{
				if (temp.Value.Owned && temp.Key.StartsWith(part))
				{
					if (temp.Value.Level > bestLevel)
					{
						bestLevel = temp.Value.Level;
						res = new EquipmentIds(part,EquipmentHelper.GetSet(temp.Key));
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Highest level among owned pieces that EquipmentHelper.IsArmor accepts, or 0 when no such
		/// piece has a positive level. BestMeleeLevel below works the same way with IsMelee.
		/// </summary>
		public int BestArmorLevel
		{
			get
			{
				var bestLevel = 0; 
				foreach(var pair in State)
				{
					if(EquipmentHelper.IsArmor(pair.Key, true)
						&& pair.Value.Owned
						&& pair.Value.Level> bestLevel)
					{
						bestLevel = pair.Value.Level;
					}

				}

				return bestLevel;
			}
		}

		public int BestMeleeLevel
		{
			get
			{
				var bestLevel = 0; 
				foreach(var pair in State)
				{
					if(EquipmentHelper.IsMelee(pair.Key) 
						&& pair.Value.Owned
						&& pair.Value.Level> bestLevel)
					{
						bestLevel = pair.Value.Level;
					}

				}

				return bestLevel;
			}
		}


		/// <summary>
		/// Returns the weapon part of the first owned melee entry in the dictionary's enumeration
		/// order, or an empty string when no melee piece is owned.
		/// </summary>
		public string GetFirstMeleePartUnlocked()
		{
			foreach(var pair in State)
			{
				if(EquipmentHelper.IsMelee(pair.Key) && pair.Value.Owned)
				{
					return EquipmentHelper.GetWeaponPart(pair.Key);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Picks up to nbToLoot distinct locked parts of one set at random, and each part + id must
		/// exist in State. The count is clamped to the number of locked parts and each pick is
		/// removed from the pool, so no part repeats. With three locked parts and nbToLoot 5, all
		/// three come back in random order. A zero or negative nbToLoot, or no locked part, gives
		/// an empty list.
		/// </summary>
		public List<EquipmentIds> GetRandomLocked(int nbToLoot, SetId id, string[] parts)
		{
			var locked = new List<string>();
			foreach (var part in parts)
			{
				if (!this.State[part + id].Owned)
				{
					locked.Add(part);
				}
			}
			var res = new List<EquipmentIds>();
			var count = locked.Count;
			if (locked.Count > 0)
			{
				nbToLoot = (nbToLoot > count ? count : nbToLoot);
				for (var i = 0; i < nbToLoot; i++)
				{
					var rnd = locked.GetRandom();
					res.Add(new EquipmentIds(rnd,id));
					locked.Remove(rnd);
				}
			}
			return res;
		}

		/// <summary>
		/// Sets the flag of each category that has at least one piece marked new.
		/// </summary>
		public EquipmentNews GetNews()
		{
			var news = new EquipmentNews();
			foreach (var pair in State)
			{
				if (pair.Value.IsNew)
				{
					EquipmentCategory category = EquipmentHelper.GetCategory(pair.Key);
					if (category == EquipmentCategory.Melee) news.Melee = true;
					// While the tutorial runs, the scan returns at the first new piece, right
					// after the melee check, so only the Melee flag can be set in that mode.
					if (Tutorial.Running) return news;
					if (category == EquipmentCategory.Armor) news.Armor = true;
					if (category == EquipmentCategory.Range) news.Range = true;
					if (category == EquipmentCategory.Ring) news.Rings = true;		
				}
			}
			return news;
		}

		/// <summary>
		/// Get next locked element of this array
		/// or empty string if none
		/// </summary>
		/// <returns></returns>
		public string GetNextLocked<T>()
		{
			// The enum's names are used as keys unchanged, so they must match State keys exactly.
			var array = Enum.GetNames(typeof(T));
			return GetNextLocked(array);
		}

		/// <summary>
		/// Names are checked in the order given, and each must be a key in State, because Get
		/// yields null for unknown keys.
		/// </summary>
		public string GetNextLocked(string[] equipList)
		{
			foreach(var element in equipList)
			{
				if(!Get(element).Owned)
					return element;
			}
			return string.Empty;
		}

		/// <summary>
		/// Return -1 if all equipment locked 
		/// or last Id bought
		/// </summary>
		public int GetLastBought(EquipmentCategory category)
		{
			// One part stands for each category: Body for armor, Sword for melee, and Bow for
			// anything else, rings included. Scanning from the end of the set list returns the
			// highest index whose representative part is owned; owning Body for the sets at index
			// 0 and 2 gives 2.
			var cat = category == EquipmentCategory.Armor
			? SetPart.Body : category == EquipmentCategory.Melee
			? SetPart.Sword : SetPart.Bow;

			var list = EquipmentData.SetList;
			for(int ind=list.Length-1; ind>=0; ind--)
			{
				if(Get(cat + list[ind]).Owned)
					return ind;
			}
			return -1;
		}

		public bool HasBoughtAll(EquipmentCategory category)
		{
			// True only when the last set in EquipmentData.SetList is owned for the category's
			// representative part.
			return GetLastBought(category) >= EquipmentData.SetList.Length-1;
		}

		/// <summary>
		/// All six armor parts of the set must be owned, the shield included.
		/// </summary>
		public bool OwnCompleteArmorSet(string set)
		{
			foreach(var element in SetPart.ArmorParts)
			{
				if(! State[element + set].Owned )
				{
					return false;
				}
			}
			return true;
		}

		public bool OwnAHelmet
		{
			get
			{
				// Checks the helmet of every SetId value and returns true at the first one owned.
				var setList = SGUtils.EnumToArray<SetId>();
				foreach(var set in setList)
				{
					if(State[SetPart.Helmet + set].Owned)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool OwnAnArmorPartOf(string set)
		{
			foreach(var part in SetPart.ArmorParts)
			{
				if(State[part + set].Owned)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Clears the new-flag on every entry whose key does not start with "Ring"; ring entries
		/// keep theirs.
		/// </summary>
		public void CleanIsNewExceptRing()
		{
			foreach(var pair in State)
			{
				if(!pair.Key.StartsWith("Ring"))
					pair.Value.IsNew = false;
			}
		}

		/// <param name="level">new level of the given equipment</param>
		public void SetLevel(string attachmentId, int level)
		{
			// Throws KeyNotFoundException for an unknown id; only the level changes, and ownership
			// is untouched.
			State[attachmentId].Level = level;
		}

		/// <summary>
		/// The entry is updated before Unlocked is raised, and the event fires once per call, so
		/// UnlockSet fires it once for each part of the category.
		/// </summary>
		public void Unlock(string attachmentId, bool markAsNew = true)
		{
			State[attachmentId].Owned = true;
			State[attachmentId].IsNew = markAsNew;
			if (Unlocked != null) Unlocked.Invoke();
		}

		public void UnlockSet(SetId set, EquipmentCategory category)
		{
			// Unlocks part + set for each part that SetPart.Category lists for the category,
			// marking each one as new.
			foreach (var part in SetPart.Category[category])
			{
				Unlock(part + set);
			}
		}

		//--------------------------
		//	DEBUG
		//-------------------------
		public void DebugReset()
		{
			// Replaces the whole table with a freshly built default, discarding all levels and
			// flags.
			State = DefaultState;
		}

		public void DebugUnlockAll()
		{
			// Only ownership changes; levels and new-flags stay as they were.
			foreach(var pair in State.Values)
			{
				pair.Owned = true;	
			}
		}

	}

	/// <summary>
	/// Serializable with private SerializeField fields, so Unity's serializer stores level,
	/// new-flag, ownership and rarity while code goes through the properties.
	/// </summary>
	[Serializable]
	public class EquipmentPieceState
	{
		public EquipmentPieceState(int level = 1
			, bool owned = false, bool isNew = false)
		{
			this.level = level;
			this.isNew = isNew;
			this.owned = owned;
			// Rarity is not a constructor parameter and always starts at 0.
			this.rarity = 0;
		}

		[UnityEngine.SerializeField]
		private int level;
		public int Level
		{
			get
			{
				return level;
			}
			set
			{
				level = value;
			}
		}
			
		[UnityEngine.SerializeField]
		private bool isNew;
		public bool IsNew
		{
			get
			{
				return isNew;
			}
			set
			{
				isNew = value;
			}
		}

		[UnityEngine.SerializeField]
		private bool owned;
		public bool Owned
		{
			get
			{
				return owned;
			}
			set
			{
				owned = value;
			}
		}

		[UnityEngine.SerializeField]
		private int rarity;

		public int Rarity
		{
			get
			{
				return rarity;
			}
			set
			{
				rarity = value;
			}
		}

		public override string ToString()
		{
			return "owned=" + owned + ", lvl=" + level + ", new=" + isNew;
		}

		/// <summary>
		/// A single shared instance at level 0 and not owned.
		/// </summary>
		public readonly static EquipmentPieceState None = 
			new EquipmentPieceState(level: 0, owned: false);
	}

	/// <summary>
	/// TabIndex plays no part in Any, which is true when any category flag is set.
	/// </summary>
	public struct EquipmentNews
	{
		public int TabIndex;
		public bool Melee;
		public bool Armor;
		public bool Range;
		public bool Rings;
		public bool Any
		{
			get
			{
				return Melee || Armor || Range || Rings;
			}
		}

		public override string ToString()
		{
			return "Melee: " + Melee + ", Armor: " + Armor + ", Range: " + Range + ", Rings: " + Rings;
		}
	}
}
