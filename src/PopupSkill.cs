/*
 * Announces a newly unlocked skill when a stat reaches a rank. Check finds the first active skill
 * that matches the stat and rank, then shows its icon, name, description and cooldown. Skill stats
 * come in through injection, and closing the popup advances the tutorial.
 */
using TorsaRen.UI;
using UnityEngine;
using Zenject;


/// <summary>
/// Pop up that tells the player that they have unlocked a new skill
/// </summary>
public class PopupSkill : Popup
{
    private Hero.SkillStats skillStats;

    // Functions \\
    [Inject]
    private void Init(Hero.SkillStats skillStats)
    {
        // Called by Zenject injection. GetCooldown in Check depends on this field being set.
        this.skillStats = skillStats;
    }

    // Functions \\
    //   Public
    public bool Check(Hero.MainStats stats, int rank)
    {
        foreach (var id in Hero.SkillData.ActiveSkills)
        {
            // Omnisoul matches any stat, but only when NbRankMax is 1.
            bool isOmnisoulRank3 = id == Hero.SkillId.Omnisoul && Hero.StatsRankHelper.NbRankMax == 1;
            if (stats == Hero.SkillData.GetCategory(id) || isOmnisoulRank3)
            {
                // Only the first skill whose unlock rank equals the given rank is shown, and the
                // method returns at once. It returns false when no skill matches.
                if (rank == Hero.SkillData.GetUnlockRank(id))
                {
                    open(1.5f);
                    Sfx.Play("UpgradeSkill", 2f, 0.7f);

                    mainIcon.sprite = Icons.Get(id);
                    mainTitle.SetTerm("HeroSkills/Name/" + id);
                    desc.text = Loc.Get("HeroSkills/Description/" + id);

                    var cooldown = skillStats.GetCooldown(id);
                    // The plural word is used from 2 upward, so a cooldown of 1 reads "Cooldown: 1
                    // Turn" and 3 reads "Cooldown: 3 Turns".
                    descSub.text = Loc.Get("Common/Cooldown") + ": "
                        + cooldown.ToString()
                        + " " + (cooldown >= 2 ? I2.Loc.ScriptLocalization.Common.Turns : I2.Loc.ScriptLocalization.Common.Turn);

                    return true;
                }
            }
        }
        return false;
    }

    protected override void onCloseComplete()
    {
        base.onCloseComplete();
        tutorial.NextStep();
    }
}
