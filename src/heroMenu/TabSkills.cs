/*
 * Builds the skill tree tab: Awake instantiates a 5×5 grid of skill buttons plus the Omnisoul
 * button and wires their events. Clicking a skill spends one skill point and raises its level,
 * unless points are exhausted or the skill level exceeds its limit; active skills reaching levels
 * 3 and 5 play the super and mega unlock sequences. While an unlock is playing, the buttons and
 * the reset button are not interactable and hover updates are skipped. updateView refreshes the
 * point counter, the tab alert and each button's unlock state and level, and also runs on every
 * hero level-up.
 */
using UnityEngine;
using System.Collections.Generic;
using TorsaRen;
using I2.Loc;
using Zenject;
using resources;
using Hero;
using Training;
using TorsaRen.UI;
using UnityEngine.UI;

namespace heroMenu
{
    public class TabSkills: SGBehaviour
    {
        [SerializeField] Transform skillContainer;
        [SerializeField] SGUIElement skillPointFrame;
        [SerializeField] SGUIElement requirement;
        [SerializeField] Text skillpoint;

        [SerializeField] SkillInfo info;
        [SerializeField] ButtonSkill prefabActive;
        [SerializeField] ButtonSkill prefabPassive;
        
        [SerializeField] TitlePopup titlePopup;
        [SerializeField] SGButton btnReset;

        List<ButtonSkill> btnSkills;
        SkillState skillState;
        XpHero xp;
        HeroState heroState;
        TrainingState trainingState;

        [Inject]
        void Init(SkillState skillState, XpHero xp, HeroState heroState, TrainingState trainingState)
        {
            this.skillState = skillState;
            this.xp = xp;
            this.heroState = heroState;
            this.trainingState = trainingState;
        }

        protected override void Awake()
        {
            base.Awake();
            int cpt = 0;
            btnSkills = new List<ButtonSkill>();
            // SkillId values 0 to 24 are laid out column by column: i is the column, j the row, so
            // id 7 (i=1, j=2) sits at (-130.5, -44); columns run from -261 to 261, rows from 136
            // down to -224.
            for(int i = 0; i < 5; i++)
            {
                for(int j = 0; j < 5; j++)
                {
                    createButtonSkill((SkillId)cpt).Display.Set(null, new Vector3(-261 + i * 130.5f, 136 - j * 90));
                    cpt++;
                }
            }
            // Omnisoul sits alone, centered below the grid.
            createButtonSkill(SkillId.Omnisoul).Display.Set(null, new Vector3(0, -320));

            btnReset.Exited += onExitReset;
            btnReset.Entered += onEnterReset;
            btnReset.Clicked += onClickReset;
            // canInteract reports false while SkillSuperMegaView is unlocking.
            btnReset.Interactable = canInteract;
            xp.LevelUp += updateView;
        }

        bool canInteract() => !SkillSuperMegaView.IsUnlocking;

        ButtonSkill createButtonSkill(SkillId id)
        {
            // Active skills use the active-skill prefab, all others the passive one.
            ButtonSkill btn = Instantiate(SkillHelper.IsActive(id) ? prefabActive : prefabPassive, skillContainer);
            btn.Set(id);
            btn.Clicked += onClickSkill;
            btn.Entered += onEnterSkill;
            btn.Exited += onExitBtn;
            btn.Interactable = canInteract;
            btnSkills.Add(btn);
            return btn;
        }

        void onClickReset(SGButton b)
        {
            Sfx.Play("ButtonSpecial");
            Particles.Play(ParticleId.EyeCatcher, b.transform.position, 0, "UI overlay").SetScale(0.4f);
            skillState.ResetSkillPoints();
            updateView();
        }

        void onEnterReset(SGButton b)
        {
            titlePopup.Appear(loc:"Common/Reset", position: b.Rect.localPosition + Vector3.up * 30);
        }

        void onExitReset(SGButton b)
        {
            titlePopup.Disappear();
        }

        void onClickSkill(SGButton b)
        {
            ButtonSkill btn = (ButtonSkill)b;

            // With no points left, a denial animation plays on the point frame and nothing
            // changes.
            if(skillState.SkillPoints <= 0)
            {
                UIAnimation.ResourceDenied(skillPointFrame, null, skillpoint);
                return;
            }

            // Omnisoul is exempt from the level-limit check; other skills show a message naming
            // the required rank in the skill's category.
            if(btn.Level > btn.LevelLimit && btn.SkillId != SkillId.Omnisoul)
            {
                UIAnimation.RequirementMsg(requirement, Loc.Get("Common/Require", "Common/Rank" , $"HeroStats/Rank{btn.LevelRequired}",  $"HeroStats/Name/{SkillData.GetCategory(btn.SkillId)}"));
                return;
            }

            // The point is spent before the level rises, so updateView shows both changes
            // together.
            skillState.SkillPoints--;
            skillState.Get(btn.SkillId).Level++;
            updateView();
            btn.Upgrade();
            if(SkillHelper.IsActive(btn.SkillId))
            {
                int lvl = skillState.Get(btn.SkillId).Level;
                // Level 3 unlocks the super view and level 5 the mega view; the info panel is
                // updated by the unlock callback when it finishes.
                if(lvl == 3) info.SuperView.Unlock(()=>info.UpdateInfo(btn.SkillId));
                else if(lvl == 5) info.MegaView.Unlock(()=>info.UpdateInfo(btn.SkillId));
            }
            // Without an unlock in progress the info panel is updated right away.
            if(!SkillSuperMegaView.IsUnlocking)
                info.UpdateInfo(btn.SkillId);
        }

        protected override void OnDestroy()
        {
            // Unsubscribing from LevelUp keeps the XP object from calling updateView on a
            // destroyed tab.
            if(xp != null)
                xp.LevelUp -= updateView;

            if(btnSkills != null)
                foreach(var skill in btnSkills)
                {
                    skill.Clicked -= onClickSkill;
                    skill.Entered -= onEnterSkill;
                    skill.Exited -= onExitBtn;
                }
            
            if(btnReset != null)
            {
                btnReset.Exited -= onExitReset;
                btnReset.Entered -= onEnterReset;
                btnReset.Clicked -= onClickReset;
            }
        }

        void OnEnable()
        {
            updateView();
            info.Clear();
        }

        void onEnterSkill(SGButton b)
        {
            if(SkillSuperMegaView.IsUnlocking) return;
            ButtonSkill btn = (ButtonSkill)b;
            info.UpdateInfo(btn.SkillId);
            // Hover also refreshes the whole grid.
            updateView();
        }

        void onExitBtn(SGButton b)
        {
            info.Clear();
        }

        private void updateView()
        {
            // Forces Awake before btnSkills, which Awake fills, is iterated.
            ForceAwake();
            HeroMenu.Instance.Alerts.UpdateTabSkill();
            skillpoint.text = $"{SGExtObject.Str(skillState.SkillPoints)} {ScriptLocalization.Common.PointsShort}";
            foreach(var skillBtn in btnSkills)
            {
                MainStats cat = SkillData.GetCategory(skillBtn.SkillId);
                // Rank of the hero's current stat in the skill's category, passed to each button
                // with its unlock flag and level.
                int lvlRequired = StatsRankHelper.Rank(cat, heroState.GetStats(cat));
                bool unlock = SkillHelper.IsUnlocked(heroState, skillBtn.SkillId, trainingState);
                skillBtn.UpdateState(unlock, skillState.Get(skillBtn.SkillId).Level, lvlRequired);
            }
        }
    }
}
