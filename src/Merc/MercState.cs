/*
 * Keeps each mercenary's state keyed by its NpcId string, and raises MercHired and MercChanged for
 * the UI. A contract runs through Hire, which sets ContractCnt to ContractDuration; CountCombat,
 * which counts it down per combat and marks the merc when it reaches zero; and
 * CheckContractEnding, which closes it, adds a done contract, starts rest and submits trophies.
 * Rest counts down as days pass, through the Days event subscribed at injection.
 */
using Kartridge.Achievements;
using TorsaRen;
using TorsaRen.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Merc
{
	public class MercState
	{
		public static List<NpcId> List = new List<NpcId> { NpcId.SoulMerc1, NpcId.SoulMerc2, NpcId.SoulMerc3 };
		public readonly Dictionary<string, MercStateStru> DefaultState = new Dictionary<string, MercStateStru>
		{
			{ NpcId.SoulMerc1.Str(), new MercStateStru() },
			{ NpcId.SoulMerc2.Str(), new MercStateStru() },
			{ NpcId.SoulMerc3.Str(), new MercStateStru() },
		};

		public Dictionary<string, MercStateStru> State { get; set; }
		public NpcId Hired				// Return the hired merc, or None
		{
			get
			{
				// A merc counts as hired while its ContractCnt is above zero.
				foreach(var state in State)
				{
					if (state.Value.ContractCnt > 0)
					{
						return state.Key.ToEnum<NpcId>();
					}
				}
				return NpcId.None;
			}
		}

		public List<NpcId> MercsUnlocked
		{
			get
			{
				List<NpcId> ids = new List<NpcId>();
				foreach (var state in State)
				{
					if (state.Value.Unlocked)
					{
						ids.Add(state.Key.ToEnum<NpcId>());
					}
				}
				return ids;
			}
		}
		public int NbUnlocked
		{
			get
			{
				int total = 0;
				foreach (var state in State.Values)
				{
					if (state.Unlocked)
					{
						total++;
					}
				}
				return total;
			}
		}

		public int BestRelationship
		{
			get
			{
				int maxRelation = 0;
				foreach (NpcId id in List)
				{
					// Reads only the three mercs in List, so State must hold their keys.
					maxRelation = Mathf.Max(maxRelation, MercHelper.RelationLevel(State[id.Str()].NbContractDone));
				}
				return maxRelation;
			}
		}
		public int NbFriend
		{
			get
			{
				int total = 0;
				if (IsMaxed(NpcId.SoulMerc1)) { total++; }
				if (IsMaxed(NpcId.SoulMerc2)) { total++; }
				if (IsMaxed(NpcId.SoulMerc3)) { total++; }
				return total;
			}
		}

		public int TotalContractDoneLimited
		{
			get
			{
				int total = 0;
				foreach (MercStateStru stateStru in State.Values)
				{
					total += stateStru.NbContractDone;
				}
				// Capped at TotalContractMaxVirtual; e.g. 25 contracts done report as 20.
				if (total >= MercData.TotalContractMaxVirtual)
				{
					total = MercData.TotalContractMaxVirtual;
				}

				return total;
			}
		}
		public Completion TotalCompletionRelationship
		{
			get
			{
				// Total grows by 5 for every merc, unlocked or not, while Current counts only
				// unlocked ones; e.g. three mercs, one unlocked at level 3, give 3 of 15.
				Completion completionRelationship = new Completion();
				foreach (MercStateStru stateStru in State.Values)
				{
					if (stateStru.Unlocked)
					{
						completionRelationship.Current += MercHelper.RelationLevel(stateStru.NbContractDone);
					}
					completionRelationship.Total += MercData.RelationLevelMax;
				}
				return completionRelationship;
			}
		}

		[Inject]
		private void Init(Days days)
		{
			// Removing before adding keeps a second injection from subscribing countRest twice.
			days.OnIncrease -= countRest;
			days.OnIncrease += countRest;
		}

		private NpcId contractEndingWith;
		public NpcId CheckContractEnding()		// Return the None when no contract, Call this after battle result shown
		{
			// The stored id is cleared before the work, so each ending is handled once and a
			// second call returns None.
			if (contractEndingWith != NpcId.None)
			{
				NpcId id = contractEndingWith;
				contractEndingWith = NpcId.None;

				var state = State[id.Str()];
				state.ContractCnt = 0;
				state.NbContractDone++;
				state.RestCnt = MercData.RestDuration;
				if (MercChanged != null) MercChanged(state);

				Trophy.SubmitFriend(NbFriend);
				KartridgeAPI.Instance.SubmitBestRelationship();

				return id;
			}

			return NpcId.None;
		}

		public void CountCombat(SGButton btn = null)
		{
			NpcId id = Hired;
			if (id != NpcId.None)
			{
				MercStateStru state = State[id.Str()];
				state.ContractCnt--;
				if (state.ContractCnt <= 0)
				{
					// Once ContractCnt reaches 0 the merc no longer counts as Hired, so later
					// combats are not counted; CheckContractEnding then closes the contract.
					contractEndingWith = id;
				}


				if (MercChanged != null) MercChanged(state);
			}
		}
		private void countRest(float value)
		{
			foreach(var state in State.Values)
			{
				// Subtracts the day increase from every merc's rest and floors it at 0; e.g. 7
				// days of rest with an increase of 2.5 leave 4.5.
				state.RestCnt -= value;
				if (state.RestCnt < 0)
				{
					state.RestCnt = 0;
				}
				if (MercChanged != null) MercChanged(state);
			}
		}

		public MercStateStru Get(NpcId id)
		{
			return State[id.Str()];
		}

		public delegate void MercStateHandler(MercStateStru state);
		public void Hire(NpcId id, int value)								// Don't use Unlock here, or merc will be hired as soon as unlocking
		{
			// Sets a fresh contract, replacing any count left; MercHired fires before MercChanged.
			State[id.Str()].ContractCnt = MercData.ContractDuration;

			if (MercHired != null) MercHired();
			if (MercChanged != null) MercChanged(State[id.Str()]);
		}
		public event Action MercHired;
		public event MercStateHandler MercChanged;

		public bool IsMaxed(NpcId id)
		{
			// True from 9 finished contracts on, where RelationLevel reaches 5.
			return MercHelper.RelationLevel(State[id.Str()].NbContractDone) >= MercData.RelationLevelMax;
		}

		public void DebugIncreaseContractDone()
		{
			// Ends every running contract at once and counts it as done, without rest or the
			// ending trophies.
			foreach (var state in State.Values)
			{
				if (state.ContractCnt > 0)
				{
					state.ContractCnt = 0;
					state.NbContractDone++;
					if (MercChanged != null) MercChanged(state);
				}
			}
		}

		public void DebugReset(bool hardReset)
		{
			foreach(var state in State.Values)
			{
				state.ContractCnt = 0;
				state.RestCnt = 0;
				if (hardReset)
				{
					state.Unlocked = false;
					state.NbContractDone = 0;
				}
			}
		}
		public void DebugUnlock()
		{
			foreach (var state in State.Values)
			{
				state.Unlocked = true;
				state.RestCnt = 0;
			}
		}
	}
	/// <summary>
	/// Per-merc record whose private SerializeField fields let Unity save them while code uses the
	/// properties; RestCnt is a float because day increases can be fractional.
	/// </summary>
	[Serializable]
	public class MercStateStru
	{
		public MercStateStru()
		{
			Unlocked = false;
			RestCnt = 0;
			ContractCnt = 0;
			NbContractDone = 0;
		}

		[SerializeField]
		private float restCnt;
		public float RestCnt { get { return restCnt; } set { restCnt = value; } }

		[SerializeField]
		private int contractCnt;
		public int ContractCnt { get { return contractCnt; } set { contractCnt = value; } }

		[SerializeField]
		private int nbContractDone;
		public int NbContractDone { get { return nbContractDone; } set { nbContractDone = value; } }

		[SerializeField]
		private bool unlocked;
		public bool Unlocked { get { return unlocked; } set { unlocked = value; } }

		public override string ToString()
		{
			return "Unlocked = " + Unlocked + ", Total Contract Done = " + NbContractDone + ", Combat Remaining = " + ContractCnt + ", Cooldown = " + RestCnt;
		}
	}

}
