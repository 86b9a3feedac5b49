/*
 * Runs the hero creation screen. Init finds the named child widgets and places the injected
 * HeroDisplay on the background's ground. Start wires the buttons, name input and colour pickers,
 * builds one SkinSelector per face slot and sets their starting values. Slider changes reach the
 * hero's skin through updateHeroSkin, and the pickers recolour hair and beard. Proceed is gated by
 * CheckName before startIntro locks the UI and hands the hero to the tutorial, while Update keeps
 * the name upper case and at most 15 characters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TorsaRen.UI;
using TorsaRen;
using DG.Tweening;
using Zenject;
using Hero;
using AnimationSpine;

public class MainHeroCreation : MainBase 
{
    private Dictionary<string, SkinSelector> skinSelectors;

    private SGButton btnRandomName, btnRandomSkin, btnBack, btnProceed;
    private ColorPicker colorsHair, colorsBeard;
    private InputField nameInput;
    private ParalaxManager background;
    private SGBlur blur;
    private SGUIElement ui;
    private HeroDisplay hero;
    private Tutorial tutorial;

    [Inject]
    private void Init(HeroDisplay hero, Tutorial tutorial)
    {
        this.hero = hero;
        this.tutorial = tutorial;

        this.ui = this.gameObject.GetComponentNamed<SGUIElement>("UI", true);
        this.btnBack = this.gameObject.GetComponentNamed<ButtonNavigate>("ButtonBack", true);
        this.btnRandomName = this.gameObject.GetComponentNamed<SGButton>("RandomizeName", true);
        this.btnRandomSkin = this.gameObject.GetComponentNamed<SGButton>("RandomizeSkin", true);
        this.btnProceed = this.gameObject.GetComponentNamed<SGButton>("ButtonProceed", true);
        this.nameInput = this.gameObject.GetComponentNamed<InputField>("NameInput", true);
        this.colorsHair = this.gameObject.GetComponentNamed<ColorPicker>("ColorPaletteHair", true);
        this.colorsBeard = this.gameObject.GetComponentNamed<ColorPicker>("ColorPaletteBeard", true);
        this.background = base.gameObject.GetComponentInChildren<ParalaxManager>(true);
        this.blur = this.gameObject.GetComponentInChildren<SGBlur>(true);

        this.hero.Display.Set(this.background.gameObject.GetComponentNamed<SGBehaviour>("Ground", true).transform, new Vector3(0, -2f), Vector3.one * .6f, -999.9f, true);
    }

    protected override void Start()
    {
        base.Start();

        Music.Play("Adventure");
        Ambient.Play(AmbientId.Sea);
        Ambient.Play(AmbientId.Ship);

        this.btnRandomName.Clicked += this.setRandomName;
        this.btnRandomSkin.Clicked += this.setRandomSkin;
        this.btnProceed.Clicked += this.startIntro;
        this.nameInput.onEndEdit.AddListener(a => this.setHeroName());
        this.colorsHair.OnChange += this.setSkinColorHair;
        this.colorsBeard.OnChange += this.setSkinColorBeard;

        this.skinSelectors = new Dictionary<string, SkinSelector>();

        // Instanciate the selectors the skins
        foreach (string skinKey in SoulSpine.FaceSkin)
        {
            this.skinSelectors[skinKey] = this.gameObject.GetComponentNamed<SkinSelector>(skinKey, true);
            // The max is the last valid attachment index: the slot's attachment count minus one,
            // so a slot with 10 attachments gives 0 to 9.
            int max = this.hero.Anim.GetNbAttachment(this.skinSelectors[skinKey].name) - 1;
           
            // @HACK: when allowing steam access to hero creation, remove the kartridge bonus cosmetics from their max
            if (BuildSettings.PlatformPC != PlatformPC.Kartridge) {
                if (skinKey == "Accessory") max -= 4; // number of kartridge bonus accessories
                if (skinKey == "Tattoo") max -= 2; // number of kartridge bonus tattoos
            }

            this.skinSelectors[skinKey].Init(max);
            // Each selector reports its slot name and index to updateHeroSkin, which sets that
            // attachment and reapplies the skin.
            this.skinSelectors[skinKey].OnChangeSkin += this.updateHeroSkin;
        }

        // These calls run after the loop because the selectors must be initialised first. Each
        // SetValue raises OnChangeSkin, so the hero matches the sliders from the start. The keys
        // must be among SoulSpine.FaceSkin, or the dictionary lookup throws; Hair starts at index
        // 1.
        this.skinSelectors["Accessory"].SetValue(0);
        this.skinSelectors["Tattoo"].SetValue(0);
        this.skinSelectors["Beard"].SetValue(0);
        this.skinSelectors["Eyes"].SetValue(0);
        this.skinSelectors["Mouth"].SetValue(0);

        this.skinSelectors["Hair"].SetValue(1); 

        // Clickable holds CheckName itself, so the name is checked on each click; an empty name
        // blocks Proceed and shakes the field.
        this.btnProceed.Clickable = this.CheckName;

        this.hero.IdleFight();

        HeroNames.Init();
        this.colorsHair.Init();
        this.colorsBeard.Init();

        // Debug builds prefill a name so Proceed passes CheckName at once.
        this.nameInput.text = SGDebug.DebugOn ? "Player" : string.Empty;
        this.background.ScrollBackAndForth(.45f, .35f, 10.0f, 4.5f);
    }

    private bool CheckName()
    {
        if (this.nameInput.text != string.Empty)
            return true;

        // Running tweens are killed first, so repeated failed clicks restart the flash and shake
        // from white and zero rotation instead of stacking.
        DOTween.Kill(this.nameInput.GetComponent<Image>(), false);
        DOTween.Kill(this.nameInput.transform, false);

        this.nameInput.GetComponent<Image>().color = Color.white;
        this.nameInput.GetComponent<Image>().DOColor(Color.red, .35f).From();
        this.nameInput.transform.rotation = Quaternion.Euler(Vector3.zero);
        this.nameInput.transform.DOPunchRotation(new Vector3(0, 0, 5.0f), .6f, 10);

        return false;
    }

    protected override void OnDestroy()
    {
        this.nameInput.onValueChanged.RemoveAllListeners();
        this.btnRandomName.Clicked -= this.setRandomName;
        this.btnRandomSkin.Clicked -= this.setRandomSkin;
        this.btnProceed.Clicked -= this.startIntro;
    }

    private void startIntro(SGButton b)
    {
        // Disabling this component also stops Update, so the name is no longer upper-cased or
        // trimmed during the intro.
        this.enabled = false;
        this.btnProceed.enabled = false;
        this.btnBack.enabled = false;
        this.btnRandomName.enabled = false;
        this.btnRandomSkin.enabled = false;
        this.nameInput.enabled = false;

        this.ui.Disable();
        this.escapeMenu.BtnEscapeMenu.Disable();

        this.tutorial.Start(this.hero);
        this.blur.FadeOut();
    }

    private void setSkinColorBeard(Color color)
    {
        this.hero.Skin.SetColor("Beard", color);
        this.hero.Skin.SetColor("BeardBack", color);
        this.hero.Skin.Apply(this.hero.Anim, false);
    }

    private void setSkinColorHair(Color color)
    {
        this.hero.Skin.SetColor("Hair", color);
        this.hero.Skin.SetColor("HairBack", color);
        this.hero.Skin.SetColor("HairBack2", color);
        this.hero.Skin.SetColor("HairTop", color);
        this.hero.Skin.Apply(this.hero.Anim, false);

        // A hair change also recolours the beard and moves the beard picker to the hair colour,
        // keeping both matched until the beard picker is changed on its own.
        this.setSkinColorBeard(color);
        this.colorsBeard.ForceSelectButton(this.colorsHair.Color);
    }

    private void setHeroName()
    {
        HeroState.Name = this.nameInput.text;
    }

    private Gender deduceGender()
    {
        // Attachment names are parsed as integers, so they must be numeric; updateHeroSkin stores
        // them as index strings.
        int eyes = int.Parse(this.hero.Skin.GetAttachment("Eyes"));
        int hair = int.Parse(this.hero.Skin.GetAttachment("Hair"));

        // Eyes 7 to 10, or hair 14, 17 or 18, count as female. For example, eyes 8 with hair 3
        // gives Female, and eyes 2 with hair 3 gives Male.
        if (eyes >= 7 && eyes <= 10 || hair == 18 || hair == 14 || hair == 17)
            return Gender.Female;

        return Gender.Male;
    }

    private void setRandomName(SGButton btn)
    {
        string name = HeroNames.GetName(this.deduceGender());
        this.nameInput.text = name;
        HeroState.Name = name;
    }

    private void setRandomSkin(SGButton btn)
    {
        this.skinSelectors["Accessory"].Randomize();
        this.skinSelectors["Tattoo"].Randomize();
        this.skinSelectors["Eyes"].Randomize();
        this.skinSelectors["Hair"].Randomize();

        // A coin flip decides whether the mouth, and then the beard, is reset to index 0 or
        // randomised.
        if (Maths.FlipCoin)
            this.skinSelectors["Mouth"].SetValue(0);
        else
            this.skinSelectors["Mouth"].Randomize();

        if (Maths.FlipCoin)
            this.skinSelectors["Beard"].SetValue(0);
        else
            this.skinSelectors["Beard"].Randomize();

        // Treat colors
        if (Maths.Rand < .85f)
        {
            this.colorsHair.RandomizeColor();
            this.colorsBeard.ForceSelectButton(this.colorsHair.Color);
        }
        else
        {
            this.colorsHair.RandomizeColor();
            this.colorsBeard.RandomizeColor();
        }
    }

    private void updateHeroSkin(string slot, int index)
    {
        this.hero.Skin.SetAttachment(slot, SGExtObject.Str(index));
        this.hero.Skin.Apply(this.hero.Anim, false);
    }

    private void Update()
    {
        // Runs every frame: the name is upper-cased, and anything past 15 characters is cut, so a
        // pasted 20-letter name keeps its first 15.
        this.nameInput.text = this.nameInput.text.ToUpper();

        if (this.nameInput.text.Length >= 15)
            this.nameInput.text = this.nameInput.text.Substring(0, 15);
    }
}
