/*
 * Tracks unspent skill points and each skill's level, keyed by the SkillId string. Points come
 * from endless mode, hero levels and ranks through gainPoint, which stops granting once spent plus
 * unspent points reach SkillData.TotalNbPoints.
 */
using TorsaRen;
using System;
using System.Collections.Generic;

namespace Hero
{
	[Serializable]
	public class SkillStateStru
	{
		public SkillStateStru(int level=0) { this.level = level; }

		public int Level { get { return level; } set { level = value; } }
		
		[UnityEngine.SerializeField] private int level;
	}

	public class SkillState
	{
		public event Action EarnedPoints;
		
		public int    								SkillPoints		{ get; set; }
		public int									DefaultPoints	{ get { return 0; } }
		
		public Dictionary<string, SkillStateStru>	State			{ get; set; }
		public Dictionary<string, SkillStateStru>	DefaultState
		{
			get {
				var ret = new Dictionary<string, SkillStateStru>();

				foreach (var id in SGUtils.EnumToArray<SkillId>())
					ret[id.Str()] = new SkillStateStru(0);

				return ret;
			}
		}
		
		
		public void CheckNewPointFromEndless() { gainPoint(); }
		
		public void CheckNewPointsFromLevelUp(int heroLevel)
		{
			// Grants a point only for levels 10 through 253 where IsDivisble(3) holds.
			if (heroLevel >= 10 && heroLevel.IsDivisble(3) && heroLevel <= 253)
				gainPoint();
		}
		
		public void CheckNewPointsFromRankUp(int rank)
		{
			// Only ranks 1 through 4 grant a point.
			if (rank > 0 && rank < 5) gainPoint();
		}
		
		void gainPoint()
		{
			if (TotalPointsOwned < SkillData.TotalNbPoints) {
				SkillPoints++;
				if (EarnedPoints != null) EarnedPoints();
			}
		}
		
		public SkillStateStru Get(SkillId id)
		{
			return State[id.Str()];
		}
		
		/// <summary>
		/// Refunds every spent level into SkillPoints, so TotalPointsOwned is unchanged.
		/// </summary>
		public void ResetSkillPoints ()
		{
			foreach (var i in State.Values)
			{
				SkillPoints += i.Level;
				i.Level = 0;
			}
		}
		
		public int TotalPointsOwned { get { int sum = 0;  foreach (var i in State.Values) sum += i.Level;	return sum + SkillPoints; } }
	}
}
