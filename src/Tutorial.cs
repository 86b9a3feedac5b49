/*
 * Runs the scripted first-play tutorial as an ordered list of step actions. Each action shows a
 * pointer, starts a trainer dialog, loads a scene or plays a cutscene. Step holds the index of the
 * action last run, and NextStep increments it and runs the next action. The list never advances
 * itself: advances come from completion of dialogs whose id starts with "Tutorial", from every
 * scene load, from combat results, from animation callbacks, and from CheckProgress calls matched
 * against recorded step markers. Start builds the list, runs step 0 and subscribes the events, and
 * Stop unsubscribes them.
 */
using Galaxy;
using TorsaRen;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using Zenject;
using Hero;
using Combat;
using UnityEngine.SceneManagement;
using AnimationSpine;
using resources;
using System;
using Town;

public class Tutorial
{
    /// <summary>
    /// Set on every DelayCall tween so that Skip can kill pending delayed calls by this id.
    /// </summary>
    public const string TweenDelayed = "TutorialTweenDelayed";

    public const int BossLowLifeMin = 30;
    /// <summary>
    /// Cleared by NextStep, Start and Stop, so a value set elsewhere lasts at most until the next
    /// step.
    /// </summary>
    public static bool ForceCritic = false;

    public static bool Running { get; private set; }

    /// <summary>
    /// Index of the action last run. Start sets it to -1 just before NextStep runs action 0, and
    /// onDialogComplete can rewind it to StepBossRevive.
    /// </summary>
    public static int Step { get; private set; }
    /// <summary>
    /// These properties and the lists below hold step indices recorded while InitializeScripts
    /// builds the list. Each one is Count taken right after its action was added, and other code
    /// compares it with Step.
    /// </summary>
    public static int StepMoneyTraining { get; private set; }
    public static int StepUpgradeCampBack { get; private set; }
    public static int StepSpendStats { get; private set; }
    public static int StepClicInventory { get; private set; }
    public static int StepChooseWeapon { get; private set; }
    public static int StepBoss { get; private set; }
    public static int StepBattleChest { get; private set; }
    public static int StepLoseFight { get; private set; }
    public static int StepBossRevive { get; private set; }

    public const int DefenseStatsRequired = 12;
    public const int MeleeStatsRequired = 5;
    public const int MeleeStatsFinal = 20;

    /// <summary>
    /// Lists cover actions of the same kind that occur at several steps, such as pressing back in
    /// training. CheckProgress(List) advances if Step equals any of them.
    /// </summary>
    public static readonly List<int> StepTrainingBack = new List<int>();
    public static readonly List<int> StepUpgradeCamp = new List<int>();
    public static readonly List<int> StepClickHeroMenu = new List<int>();
    public static readonly List<int> StepPauseTraining = new List<int>();
    public static readonly List<int> StepCloseHeroMenu = new List<int>();
    public static readonly List<int> StepClickMap = new List<int>();
    public static readonly List<int> StepClickBlacksmith = new List<int>();
    public static readonly List<int> StepClickTraining = new List<int>();
    public static float TrainingCoef => Running ? 1.5f : 1f;

    /// <summary>
    /// Only a staff-wielding hero while the tutorial runs gets 0.9; every other case gives 1.
    /// </summary>
    public float BossHpCoef => Running && HeroWeaponType == "Staff" ? 0.9f : 1f;

    /// <summary>
    /// Read from the skin's current "Weapon" attachment on each access, so it follows whatever the
    /// player has just equipped.
    /// </summary>
    public string HeroWeaponType => EquipmentHelper.GetWeaponPart(heroSkin.GetAttachment("Weapon"));

    Dialog dialog;
    ForceClick force;
    ScenesManager scenesManager;
    TownState townState;
    LootFactory lootFactory;
    EquipmentState equipmentState;
    HeroState heroState;
    SoulSkin heroSkin;
    Training.TrainingState trainingState;
    ScreenWhite screenWhite;
    PopupSkill popupSkill;

    [Inject]
    void Init(Dialog dialog, ForceClick force, TownState townState, ScenesManager scenesManager, LootFactory lootFactory, Training.TrainingState trainingState, PopupSkill popupSkill, MoneySettings money, EquipmentState equipmentState, HeroState heroState, [Inject(Id = "SkinHero")] SoulSkin heroSkin, ScreenWhite screenWhite)
    {
        this.dialog = dialog;
        this.force = force;
        this.townState = townState;
        this.scenesManager = scenesManager;
        this.lootFactory = lootFactory;
        this.equipmentState = equipmentState;
        this.heroState = heroState;
        this.heroSkin = heroSkin;
        this.trainingState = trainingState;
        this.screenWhite = screenWhite;
        this.popupSkill = popupSkill;
    }

    List<System.Action> steps;
    /// <summary>
    /// Index of the action added most recently; after the fourth Add it is 3, which is how each
    /// marker captures its own step.
    /// </summary>
    int Count => steps.Count - 1;

    HeroDisplay hero;
    /// <summary>
    /// Start calls this only while steps is null, so the list is built once per instance.
    /// </summary>
    public void InitializeScripts()
    {
        steps = new List<System.Action>();

        // Step 0 starts the Intro dialog after 2 seconds while zooming the camera. It is advanced
        // by onDialogWrite triggering animateShipWreck1, because onDialogComplete ignores dialogs
        // whose id does not start with "Tutorial".
        steps.Add(() => {

            DelayCall(2, () =>
            {
                dialog.Begin(NpcTownId.Sailor.Str(), "Intro");
            });

            Camera.main.DOOrthoSize(6, 2).SetEase(Ease.OutCirc);
        });


        // Reached from the white-fill callback in animateShipWreck1. The Town scene load then
        // fires onSceneLoaded, which runs step 2.
        steps.Add(() =>
        {          
            scenesManager.LoadScene(ScenesId.Town);
        });

        // wait load town
        steps.Add(() => {
            animateShipWreck2();
        });

        steps.Add(() => {
            unlockAndForceClickBuilding(ScenesId.Map);
        });
        // Records 3, the index of the map-unlock step just added.
        StepClickMap.Add(Count);
        steps.Add(() => {
            force.Show(PosStage("Combat" + 0), force.StageCombat, 0.3f);
        });
        steps.Add(() => {
            write(3, 2);
        });

        // LOST FIGHT
        steps.Add(() => { });
        StepLoseFight = Count;
        steps.Add(() => { write(1, 3); });
        steps.Add(() => { scenesManager.NavigateTo(ScenesId.Map, true); });
        steps.Add(() => {
            force.Show(GameObject.Find(ScenesId.Town.ToString()).transform.position, force.StageTown, 0.3f);
        });

        steps.Add(() => {
            unlockAndForceClickBuilding(ScenesId.Training);
        });
        StepClickTraining.Add(Count);
        steps.Add(() => { write(1, 4); });
        // While Step is at this index, onDialogWrite hands out the tutorial money when the dialog
        // reaches line index 1.
        StepMoneyTraining = Count;
        steps.Add(() =>
        {
            force.Show(PosBtnTraining(0), force.TrainingCard, 0);
        });
        StepPauseTraining.Add(Count);
        steps.Add(() => { write(1, 5); });

        steps.Add(() => {
            force.Show(Training.MainTraining.UI.ButtonBack.transform.position, force.Back, 0.2f);
        });
        StepTrainingBack.Add(Count);
        steps.Add(() => { popupSkill.Check(MainStats.Melee, 0); });
        steps.Add(() => { write(0.2f, 6); });

        // UPGRADE CAMP
        steps.Add(() => {
            force.Show(Training.MainTraining.UI.TopMenu.ButtonOpen.transform, force.ButtonRed, 0);
        });
        StepUpgradeCamp.Add(Count);
        steps.Add(() => {
            force.Show(Training.MainTraining.UI.TopMenu.ButtonUpgrade.transform, force.ButtonRed, 0.5f);
        });
        StepUpgradeCamp.Add(Count);
        steps.Add(() => {
            force.Show(Training.MainTraining.UI.TopMenu.ButtonUpgrade.transform, force.ButtonRed, 1.6f);
        });
        StepUpgradeCamp.Add(Count);
        steps.Add(() => {
            force.Show(Training.MainTraining.UI.TopMenu.ButtonUpgrade.transform, force.ButtonRed, 1.6f);
        });
        StepUpgradeCamp.Add(Count);
        steps.Add(() => {
            force.Show(Training.MainTraining.UI.ButtonBack.transform.position, force.ButtonRed, 1f);
        });
        StepTrainingBack.Add(Count);
        StepUpgradeCampBack = Count;

        steps.Add(() =>
        {
            write(0.5f, 7);
        });
        steps.Add(() =>
        {
            force.Show(PosBtnTraining(3), force.TrainingCard, 0);
        });
        StepPauseTraining.Add(Count);
        steps.Add(() => { write(1f, 8); });
        steps.Add(() => {
            force.Show(Training.MainTraining.UI.ButtonBack.transform.position, force.Back, 0.2f);
        });
        StepTrainingBack.Add(Count);
        //open hero menu
        steps.Add(() =>
        {
            force.Show(MonoBehaviour.FindObjectOfType<Hero.HeroAvatar>().transform.position, force.HeroAvatar);
        });
        StepClickHeroMenu.Add(Count);

        steps.Add(() =>
        {
            write(0.2f, 9);
        });
        //add stat
        steps.Add(() =>
        {
            force.Show(MonoBehaviour.FindObjectOfType<heroMenu.TabStats>().gameObject.GetComponentNamed<heroMenu.ButtonStatsMain>("Melee").transform.position, force.StatsCard);
        });
        StepSpendStats = Count;
        steps.Add(() =>
        {
            write(0, 10);
        });
        //close hero menu
        steps.Add(() => { force.Show(heroMenu.HeroMenu.Instance.ButtonBack.transform.position, force.Back, 0.2f); });
        StepCloseHeroMenu.Add(Count);
        // close training
        steps.Add(() =>
        {
            force.Show(Training.MainTraining.UI.ButtonBack.transform.position, force.Back, 0.2f);
        });
        StepTrainingBack.Add(Count);

        //   CLICK BLACKSMITH

        steps.Add(() =>
        {
            unlockAndForceClickBuilding(ScenesId.Blacksmith);
        });
        StepClickBlacksmith.Add(Count);
        steps.Add(() =>
        {
            force.Show(GameObject.Find("ButtonBuyMelee").transform.position, force.WeaponCard, 0.25f);
        });
        steps.Add(() => { write(0.2f, 11); });

        //STEP CLICK HERO MENU
        steps.Add(() =>
        {
            force.Show(MonoBehaviour.FindObjectOfType<Hero.HeroAvatar>().transform.position, force.HeroAvatar, 0.2f);
        });
        StepClickHeroMenu.Add(Count);

        steps.Add(() =>
        {
            force.Show(heroMenu.HeroMenu.Instance.MainTabs.Tabs[1].btn.transform.position, force.HeroMenuTab, 0.2f);
        });
        StepClicInventory = Count;

        // CLIC INVENTORY
        steps.Add(() =>
        {
            force.Show(new Vector3(0, -0.55f), force.BoxEquipment, 0, false);
        });
        StepChooseWeapon = Count;

        // TUTO CHOOSE WEAPON
        steps.Add(() =>
        {
            force.Show(heroMenu.HeroMenu.Instance.ButtonBack.transform.position, force.Back);
            force.Blockers.gameObject.SetActive(false);
        });
        StepCloseHeroMenu.Add(Count);
        //equip weapons
        steps.Add(() => { write(0, DefenseStatsRequired + HeroWeaponType); });

        // CLOSE HERO MENU
        steps.Add(() => { force.Show(GameObject.Find("ButtonBack").transform.position, force.Back, 0); });

        //WRITE now try
        steps.Add(() =>
        {
            // Closes the hero menu directly, before the next dialog starts.
            heroMenu.HeroMenu.Instance.Close();
            write(0.8f, 13);
        });


        //CLICK MAP
        steps.Add(() =>
        {
            force.Show(GameObject.Find(ScenesId.Map.Str()).transform.position, Vector3.one, 0.3f);
        });
        StepClickMap.Add(Count);

        // BOSS ARRIVAL AND REVIVE STEPS
        steps.Add(() =>
        {
            force.Show(PosStage("Combat" + 0), force.StageCombat, 0.3f);
        });

        // Revive target. The hero-death dialog sets Step to this pointer step, so the following
        // NextStep, such as the one from the Combat scene load, lands on the empty StepBoss step
        // and skips the pointer.
        StepBossRevive = Count;
        steps.Add(() => { });
        StepBoss = Count;

        steps.Add(() => { write(2.5f, 14); });

        // Empty step that waits for an external advance before the next dialog.
        steps.Add(() => { });

        steps.Add(() => { write(3, 15); });

        // BREAK CHEST
        steps.Add(() =>
        {
            force.Show(Combat.CombatLoot.Instance.Chest.transform.position, Vector3.one, 1f);
        });
        StepBattleChest = Count;

        steps.Add(() =>
        {
            force.Show(new Vector2(0, Camera.main.Bottom()) + Vector2.up, force.ButtonRed, 1.5f);
        });

        steps.Add(() => { write(1, 16); });
        ////COMPLETE
        steps.Add(() => { completeTutorial(); });
    }

    void onDialogWrite(int index)
    {
        if(dialog.DialogId.StartsWith("Intro"))
        {
            if(index == 3)
            {
                DelayCall(1.5f, animateShipWreck1);
            }
        }
        else if(dialog.DialogId.StartsWith("Tutorial"))
        {
            if(Step == StepMoneyTraining && index == 1)
            {
                dialog.Loot(lootFactory.TutoriallMoney(), 1f);
            }
        }

    }
    /// <summary>
    /// Only "Tutorial" dialogs advance the tutorial. The hero-death dialog instead rewinds Step to
    /// StepBossRevive and returns to combat.
    /// </summary>
    void onDialogComplete()
    {
        if(dialog.DialogId.StartsWith("Tutorial"))
        {
            if(dialog.DialogId.StartsWith("TutorialHeroDeath"))
            {
                Step = StepBossRevive;
                scenesManager.NavigateTo(ScenesId.Combat, true);
            }
            else
            {

                NextStep();
            }
        }
    }
    /// <summary>
    /// Every scene load advances one step, whatever the scene, so the step after a scene change
    /// must be the one meant to run on arrival.
    /// </summary>
    void onSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        NextStep();
    }
    void completeTutorial()
    {
        Analytics.Send("TutorialComplete");
        GameStats.Set(GameStatsId.TutorialDone, 1);
        Stop();
    }

    /// <summary>
    /// Advances at most once, stopping at the first marker equal to Step. A non-empty log prints
    /// each comparison.
    /// </summary>
    public void CheckProgress(List<int> steps, string log = "")
    {
        if(!Running) return;

        foreach(int step in steps)
        {
            if(log != string.Empty)
                Debug.Log("Current step " + Step + " =?= " + step + " " + log);
            if(step == Step)
            {
                NextStep();
                return;
            }
        }
    }

    public void CheckProgress(int step, string log = "")
    {
        if(!Running) return;

        if(log != string.Empty)
            Debug.Log("Current step " + Step + " =?= " + step + " " + log);

        if(step == Step)
        {
            NextStep();

        }
    }

    /// <summary>
    /// Analytics reports the step being left, since it is sent before the increment.
    /// </summary>
    public void NextStep()
    {
        if(!Running) return;

        force.Close();
        ForceCritic = false;
        Analytics.Send("TutorialStep", new Dictionary<string, object>()
        {
            { "Value", Step },
        });
        Step++;

        steps[Step]();
    }

    /// <summary>
    /// completeTutorial already stops the tutorial. The state the tutorial would have granted is
    /// then set directly: melee 20, defense 12, the basic set with sword and shield equipped, two
    /// trainings and three buildings unlocked. Town is reloaded after Stop, so that load no longer
    /// advances any step.
    /// </summary>
    public void Skip()
    {
        if(Running)
        {
            Debug.Log("Skipped Tutorial");

            // Kills all tweens, including pending DelayCall callbacks that would otherwise run
            // step code after the tutorial has stopped.
            DOTween.KillAll();
            dialog.Close();

            completeTutorial();

            heroState.Stats["Melee"] = MeleeStatsFinal;
            heroState.Stats["Defense"] = DefenseStatsRequired;
            equipmentState.UnlockSet(SetId.Basic, EquipmentCategory.Melee);
            equipmentState.Unlock("Shield" + SetId.Basic, true);
            heroSkin.SetAttachment("Weapon", "Sword" + SetId.Basic);
            heroSkin.SetAttachment("Shield", SetId.Basic.Str());

            trainingState.Unlocked[MainStats.Melee.Str()] = true;
            trainingState.Unlocked[MainStats.Defense.Str()] = true;
            townState.Unlock(ScenesId.Map);
            townState.Unlock(ScenesId.Training);
            townState.Unlock(ScenesId.Blacksmith);

            DOTween.Kill(TweenDelayed);

            Stop();
            scenesManager.LoadScene(ScenesId.Town);
        }
    }

    /// <summary>
    /// Step is set to -1 so that NextStep runs action 0. The handlers are attached after that, but
    /// step 0 delays its dialog by 2 seconds, so it begins once they are in place.
    /// </summary>
    public void Start(HeroDisplay hero)
    {
        this.hero = hero;
        Analytics.Send("TutorialStart");

        if(steps == null)
            InitializeScripts();

        Running = true;
        ForceCritic = false;

        heroMenu.HeroMenu.Instance.MainTabs.Switch(0, true);

        Step = -1;

        NextStep();

        dialog.Completed += onDialogComplete;
        dialog.Write += onDialogWrite;
        SceneManager.sceneLoaded += onSceneLoaded;
    }

    public void Stop()
    {
        // HidePointer only acts while Running, so it has to run before Running is cleared.
        HidePointer();
        Running = false;
        ForceCritic = false;

        // dialog is only assigned in Init, so this guards an instance that was never injected.
        if(dialog != null)
        {
            dialog.Close();

            dialog.Completed -= onDialogComplete;
            dialog.Write -= onDialogWrite;
        }
        SceneManager.sceneLoaded -= onSceneLoaded;
    }


    /// <summary>
    /// Intro crash cutscene: the hero plays "die", the camera zooms, shakes and rotates, particles
    /// and a white flash play, and the music playlist fades to 0 over 1 s. NextStep is passed to
    /// the white fill started after 1 second, which is how step 1 is reached.
    /// </summary>
    void animateShipWreck1()
    {
        dialog.Close();
        hero.Anim.Play("die");
        Camera.main.DOOrthoSize(5.3f, 0.3f).SetEase(Ease.OutCirc);
        Sfx.Play("SlamBig", 0.75f);
        Sfx.Play("ImpactDebris", 0.5f);
        Camera.main.DOShakePosition(2.4f, 2f, 60, 90, true);
        // From() makes the rotation start at 25 degrees and ease back to the current rotation.
        Tween t = Camera.main.transform.DORotate(new Vector3(0, 0, 25), 2).SetEase(Ease.OutBack).From();
        GameObject.Find("ParticlesImpact").GetComponent<ParticleSystem>().Play();
        screenWhite.Flash(Color.white, 0.15f);

        DelayCall(1, () => { screenWhite.Fill(0, 1, 2, Ease.OutExpo, NextStep); });

        DarkTonic.MasterAudio.MasterAudio.FadePlaylistToVolume("PlaylistController1", 0f, 1f);
    }

    /// <summary>
    /// Town arrival cutscene. The camera snaps to zoom 2.85 at a low offset. The sequence then
    /// shakes for 2.6 s and zooms back to the saved size while moving to the origin over 5 s. Last
    /// it starts dialog "Tutorial1", whose completion advances to step 3.
    /// </summary>
    void animateShipWreck2()
    {
        Sfx.Play("ShipWreck", 1f, null, 0.25f);

        float cameraDuration = 5;
        float originalZoom = Camera.main.orthographicSize;
        Camera.main.orthographicSize = 2.85f;
        Camera.main.SetPos2D(new Vector3(-0.2f, -2.25f));
        GameObject.FindObjectOfType<ParalaxManager>().ScrollAllToOrigin(Vector2.down * 3, 8f, Ease.InOutBack);

        DOTween.Sequence()
            .Append(Camera.main.DOShakePosition(2.6f, 0.2f, 50, 90, true))
            .Append(Camera.main.DOOrthoSize(originalZoom, cameraDuration).SetEase(Ease.InOutQuart))
            .Join(Camera.main.transform.DOMove(new Vector3(0, 0, -10), cameraDuration).SetEase(Ease.InOutCubic))
            .AppendCallback(() => { write(0, 1); });
    }

    UnityEngine.Vector3 PosBtnTraining(int i)
    {
        return Training.MainTraining.UI.ButtonsTraining[i].transform.position;
    }
    UnityEngine.Vector3 PosStage(string stageId)
    {
        // Points 0.3 units above the named object.
        return GameObject.Find(stageId).transform.position + Vector3.up * 0.3f;
    }

    /// <summary>
    /// With orAfter the result is also true once Step has passed any listed index; markers {3, 40}
    /// with Step 10 give true.
    /// </summary>
    public static bool IsInSteps(List<int> steps, bool orAfter = false)
    {
        foreach(int step in steps)
        {
            if(Step == step) return true;

            if(orAfter && Step > step) return true;
        }
        return false;
    }
    void DelayCall(float delay, TweenCallback callback)
    {
        DOVirtual.DelayedCall(delay, callback).SetId(TweenDelayed);
    }

    /// <summary>
    /// At StepLoseFight any result advances. Elsewhere a victory advances, while a loss starts the
    /// hero-death dialog, which leads through onDialogComplete to the revive path.
    /// </summary>
    public void HandleCombatEnd(bool victory)
    {
        if(!Running) return;

        if(victory || Step == StepLoseFight)
        {
            NextStep();
        }
        else
        {
            dialog.Begin(NpcId.Trainer.Str(), "TutorialHeroDeath", 1.5f, useNpcInId: true, npcAvatarConnected: true);
        }
    }

    public void HidePointer()
    {
        if(Running)
            force.Close();
    }

    /// <summary>
    /// Unlocks the building after delayUnlock seconds through a tagged DelayCall, so Skip can
    /// cancel it, and passes delayPointer to force.Show.
    /// </summary>
    void unlockAndForceClickBuilding(ScenesId building, float delayPointer = 0.5f, float delayUnlock = 0.3f)
    {
        DelayCall(delayUnlock, () =>
        {
            townState.Unlock(building);
        });
        force.Show(GameObject.Find(building.Str()).transform.position, Vector3.one, delayPointer);
    }

    void write(float delay, int num)
    {
        write(delay, num.Str());
    }

    /// <summary>
    /// Every tutorial dialog uses the Trainer npc with an id of "Tutorial" plus id, which is the
    /// prefix onDialogComplete recognises to advance.
    /// </summary>
    void write(float delay, string id)
    {
        dialog.Begin(NpcId.Trainer.Str(), "Tutorial" + id, delay, useNpcInId: true, npcAvatarConnected: true);
    }
}
