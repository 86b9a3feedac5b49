/*
 * Formats stat values for display according to the suffix of their id, and reads a named value
 * from an object as a float.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using TorsaRen;
namespace Hero
{
    public static class StatsHelper
    {
		public static List<string> CooldownInSec = new List<string>(){
			"DodgeCooldown","BlockCooldown",SkillId.RangeCooldown.Str() 
		};
		public static string Format(string id,float value, bool isVariation=false)
		{
			// For variations, a plus sign is added unless the value's string form already starts
			// with a minus.
			string variation = isVariation? (value.Str().StartsWith("-")?string.Empty:"+") : string.Empty;
			// Suffixes are tested in order, so an id ending in Coef shows as a multiplier even if
			// it also contains Dmg.
			if(id.EndsWith("Coef"))
				return variation+ "x" + Maths.RoundDecimals (2, value);
			if(id.EndsWith("Duration") || id.EndsWith("Cooldown"))
			{
				if (CooldownInSec.Contains(id))
					return variation + Maths.RoundDecimals(2, value) + " " + I2.Loc.ScriptLocalization.Common.SecondsShort;
				// Cooldowns and durations not listed in CooldownInSec show as turns, singular
				// below 2.
				return variation + value + " " + (value >= 2 ? I2.Loc.ScriptLocalization.Common.Turns : I2.Loc.ScriptLocalization.Common.Turn).ToLower();
			}
			if(id.EndsWith("Chance"))
				return variation + Maths.RoundDecimals (2, value) + "%";
			if(id.EndsWith("Ratio") || id == "Armor" || id=="SpellChargeSpeed")
				return variation + Maths.RoundDecimals (1, value*100) + "%";
			if(id.EndsWith("Dmg"))
				return variation + FormatDmg(value);
			return variation + Maths.RoundDecimals (2, value).USNumber();
		}

		public static string FormatDmg(float value)
		{
			float res = Mathf.Round(value);
			// Falls back to one, then two, decimals, so 0.04 shows as 0.04 rather than 0.
			if (res == 0)
				res = Maths.RoundDecimals(1, value);
			if (res == 0)
				res = Maths.RoundDecimals(2, value);
			return res.USNumber();
		}


        public static float GetValueFromString<T>(T onObject, string id)
        {
            object stats = onObject.CallMethodNamed( id);
            float value = 0;

            // Int and float results are converted; a bool or any other type leaves 0.
            if (stats is float)
                value = (float)stats;
            else if (stats is int)
                value = (int)stats;
            else if (stats is bool)
                value = 0;

            return value;
        }

	}
}
