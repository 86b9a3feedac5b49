/*
 * Pause overlay toggled by the escape and resume buttons, which share one click handler. Opening
 * it pauses the game, fades in a blur and animates the title in. Closing it resumes the game,
 * fades the blur out and animates the title out; both directions close the options and contact
 * submenus. Every scene load forces the menu shut and unpaused and rebinds the canvas to the new
 * main camera.
 */
using TorsaRen.UI;
using TorsaRen;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using heroMenu;

public class EscapeMenu : SGUIElement
{
    //Members
    //-------------------

    //Public
    public ButtonShowHide BtnEscapeMenu { get; private set; }
    public SGUIElement Menu { get; private set; }
    public SGBlur BlurEffect { get; private set; }

    //Private
    private ButtonShowHide btnResume;
    private ButtonShowHide btnContact;
    private SGUIElement menuOptions;
    private SGUIElement title;
    private SGUIElement menuContact;


    //Methods
    protected override void Awake()
    {
        base.Awake();
        // Children are found by name, so renaming them in the hierarchy breaks these lookups.
        this.Menu = gameObject.GetComponentNamed<SGUIElement>("Menu", true);           
        this.menuOptions = gameObject.GetComponentNamed<SGUIElement>("MenuOptions", true);
        this.menuContact = gameObject.GetComponentNamed<SGUIElement>("MenuContact", true);
        this.BtnEscapeMenu = gameObject.GetComponentNamed<ButtonShowHide>("ButtonEscapeMenu", true);
        this.btnResume = gameObject.GetComponentNamed<ButtonShowHide>("ButtonResume", true);
        this.btnContact = gameObject.GetComponentNamed<ButtonShowHide>("ButtonContact", true);
        this.BlurEffect = gameObject.GetComponentInChildren<SGBlur>(true);
        this.title = gameObject.GetComponentNamed<SGUIElement>("Title", true);
        this.BlurEffect.SetEnabled(false);
        // The escape button can only be clicked while UISettings.UIClear returns true.
        this.BtnEscapeMenu.Interactable = canInteract;
        this.BtnEscapeMenu.Clicked += this.onClick;
        this.btnResume.Clicked += this.onClick;

        SceneManager.sceneLoaded += this.onSceneLoaded;
    }

    private bool canInteract()
    {
        return UISettings.UIClear();
    }

    protected override void OnDestroy()
    {
        this.BtnEscapeMenu.Clicked -= this.onClick;
        this.btnResume.Clicked -= this.onClick;


        SceneManager.sceneLoaded -= this.onSceneLoaded;
    }

    void onSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Resets to closed and unpaused on each scene load, even if the menu was open when the
        // scene changed.
        this.Menu.Disable();
        this.menuOptions.Disable();
        this.menuContact.Disable();
        this.Canvas.worldCamera = Camera.main;
        GlobalManager.Resume();
        this.BlurEffect.SetEnabled(false);
        
        //setup UIEffet for menu
        title.Text.color = SGColors.Alpha0;
    }

    private void onClick(SGButton btn)
    {
        if (!this.Menu.Visible)
        {
            GlobalManager.Pause();
            if (Tutorial.Running)
                HeroMenu.Instance.Close();
            this.BlurEffect.FadeIn(0.275f);
            UIAnimation.TitleBigIn(title);
        }
        else
        {
            GlobalManager.Resume();
            this.BlurEffect.FadeOut(0.2f);
            UIAnimation.TitleBigOut(title);
        }

        this.menuOptions.Disable();
        this.menuContact.Disable();
    }

    void Update()
    {
        if (Visible)
        {
            // While a submenu is open, the title and contact button are hidden; they return once
            // both submenus close.
            bool show = this.menuOptions.Visible || this.menuContact.Visible;
            this.title.SetEnable(!show);
            this.btnContact.SetEnable(!show);
        }

        if (SGInput.GetDown("Pause"))
        {
            // The Pause input presses the escape button through its pointer-down handler, so it
            // follows the same path as a real click.
            this.BtnEscapeMenu.OnPointerDown(null);
        }

        // Losing focus opens the menu only outside the editor and only when the game is not
        // already paused, so an already paused game is not toggled back.
        if (!Application.isFocused && !GlobalManager.GamePaused && !Application.isEditor)
        {
            this.BtnEscapeMenu.OnPointerDown(null);
        }
    }

}
