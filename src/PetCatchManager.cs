/*
 * Runs taming in combat. Note presses come from the UI buttons or the Skill1 to Skill3 inputs and
 * go to PlayNote, which gives feedback, plays the flute, and matches the note against the current
 * target's taming melody. melodyIndex tracks progress through that melody; it is reset by a wrong
 * note, a target switch, or the flute stopping. Each completed melody advances the target's
 * taming, and a capture records the pet in PetState with XP derived from the target's level.
 */
using Combat;
using DG.Tweening;
using I2.Loc;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using Zenject;
using Pet;
using resources;

public class PetCatchManager : SGBehaviour
{
    /// <summary>
    /// Static, so it is shared by all instances; Start resets it to 1.
    /// </summary>
    public static int LastNotePlayed { get; set; }
    public CombatUI UI { get; set; }

    // dependencies
    private FighterHero hero;
    private PetState petState;
    private TargetController targetControler;
    private XpPet petXp;

    // fields
    private int melodyIndex;

    [Inject]
    void Init(FighterHero hero, TargetController targetControler, PetState petState, XpPet petXp) {
        this.hero = hero;
        this.targetControler = targetControler;
        this.petState = petState;
        this.petXp = petXp;
    }
    protected override void Start()
    {
        base.Start();
        LastNotePlayed = 1;

        foreach (ButtonNote b in UI.HeroUI.BtnNotes)
        {
            b.Clicked += onClickNote;
        }

        targetControler.OnSwitchTarget += onSwitchTarget;
    }

    public bool CheckTammable()
    {
        FighterEnemy en = targetControler.CurrTarget;

        if (en == null) return false;

        // Bosses count as non-pets here. The alert appears on every note played at such a target.
        if (!en.Id.IsPet() || en.IsBoss)
        {
            displayAlert(ScriptLocalization.Combat_Pet.NotPet);
            return false;
        }

        if(petState.Get(en.Id).Owned)
        {
            displayAlert(ScriptLocalization.Combat_Pet.AlreadyTammed);
            return false;
        }
        return true;

    }

    private void displayAlert(string text)
    {
        UI.TextPopAlert.Pop(text.ToUpper());
        UI.TextPopAlert.transform.position = (Vector2)targetControler.CurrTarget.AbovePosOffset(0.7f);
    }

    private void onClickNote(SGButton btn)
    {
        // The note comes from the end of the button's name, so a button named "Note3" plays note
        // 3. int.Parse throws FormatException if that text is not a number.
        PlayNote(int.Parse(btn.name.GetLastChars(1)));
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if(targetControler != null)targetControler.OnSwitchTarget -= onSwitchTarget;

        if (UI == null) return;
        if(UI.HeroUI != null)foreach (ButtonNote b in UI.HeroUI.BtnNotes)
        {
            b.Clicked -= onClickNote;
        }
    }

    private void onSwitchTarget()
    {
        // Progress belongs to one target, so a new target starts from the first note.
        melodyIndex = 0;
        UI.HeartsUpdate(targetControler.CurrTarget);
    }

    public void PlayNote(int note)
    {
        if (hero.State.Dead)
        {
            // Disabling the component also stops Unity from calling Update, so no more input is
            // read.
            enabled = false;
            return;
        }

        // Notes are 1-based: note 1 is BtnNotes[0]. A note of 0 or past the array's end throws.
        ButtonNote btn = UI.HeroUI.BtnNotes[note - 1];

        UIAnimation.ActionUse(btn);
        btn.transform.DOKill();
        btn.Display.Reset();
        btn.transform.DOPunchPosition(Vector2.down * 5f, 0.15f, 5);
        hero.FluteController.PlayNote(note);
        LastNotePlayed = note;

        if (targetControler.CurrTarget == null) return;

        FighterEnemy target = targetControler.CurrTarget; // a catch kills it, which switches or clears the current target
        FighterTaming taming = target.Taming;

        if (CheckTammable())
        {
            // A wrong note resets to the start without being tested as a first note. With melody
            // 1,2,3, playing 1,1,2,3 fails: the second 1 resets the index, then 2 and 3 each miss
            // Melody[0].
            if (note == taming.Melody[melodyIndex])
            {
                melodyIndex++;
                if (melodyIndex >= taming.Melody.Length)
                {
                    melodyIndex = 0;
                    // Step 0 means taming has not begun, so the first completed melody starts it
                    // and sets up the hearts.
                    if (taming.Step == 0)
                    {
                        taming.Start();
                        UI.HeartsInit();
                    }
                    hero.FluteController.CompleteMelody();
                    Sfx.Play("Rewards" + 1, 2f);
                    taming.Progress();

                    // The heart slot index is Step minus 2, so this relies on Step being at least
                    // 2 after Progress.
                    UI.HeartSlots[taming.Step - 2].PopIn();

                    if (taming.Captured)
                    {
                        Sfx.Play("Rewards" + 3, 2f);
                        UI.HeartsFade();
                        // The new pet's XP is the total XP petXp gives for the captured target's
                        // level.
                        petState.Catch(taming.NpcId, petXp.GetTotalXpFromLevel(target.Level));
                    }
                }
                
            }
            else
            {
                melodyIndex = 0;
            }
        }
    }

    void Update()
    {

        if(hero.State.PlayingFlute)
        {
            if (SGInput.GetDown("Skill1", true)) PlayNote(1);
            if (SGInput.GetDown("Skill2", true)) PlayNote(2);
            if (SGInput.GetDown("Skill3", true)) PlayNote(3);

            UI.HeroUI.FluteBar.Set(hero.Anim.CurrTime, hero.Anim.CurrDuration);
        }
        else
        {
            // Stopping the flute throws away a partly played melody.
            melodyIndex = 0;
        }
        UI.HeroUI.FluteBar.gameObject.SetActive(hero.State.PlayingFlute);


        FighterEnemy cur = targetControler.CurrTarget;

        // The catch progress marker follows the target only once its taming has started.
        if (cur != null && cur.Taming.Step > 0)
        {
            UI.CatchProgress.transform.position = cur.AbovePosOffset(1f);
        }
    }
}
