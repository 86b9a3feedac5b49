/*
 * Runs the title screen. It stops the tutorial, animates the camera and background, fills each
 * save slot from its file, and on a slot click moves to the town or to hero creation before
 * loading. The slots found under ui in Awake are the ones Start fills and OnDestroy unsubscribes.
 * Debug builds show extra build info and the debug shortcut.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.IO;
using heroMenu;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
namespace system {
  public class MainTitle : MainBase {
    SaveSlot[] saveSlots;  

    [SerializeField] ParalaxManager background;
    [SerializeField] GameObject ui;
    [SerializeField] Text       buildinfo;
    [SerializeField] Text       debugShortcut;
    [SerializeField] SGButtonGroup btnGroupLanguage;

    resources.XpHero xpHero;
    Tutorial         tutorial;

    [Inject]
    void Init(resources.XpHero xpHero, Tutorial tutorial) {
      this.xpHero   = xpHero;
      this.tutorial = tutorial;

      sceneManager.CurrSceneId = ScenesId.MainTitle;
    }

    protected override void Awake () {
      base.Awake();

      tutorial.Stop();

      // list all available save files
      saveSlots = ui.GetComponentsInChildren<SaveSlot>(true);
      foreach (SaveSlot slot in saveSlots) {
        slot.Clicked += loadFile;
      }
    }

    protected override void Start () {
      base.Start();

      buildinfo.text  = "Version " + BuildSettings.Version + "\n";

      if (SGDebug.DebugOn) {
        buildinfo.text += "Debug ON\n";
        buildinfo.text += $"Platform {BuildSettings.PlatformPC}";
      }

      // In non-debug Steam builds, a steam_appid.txt in the working directory is deleted if
      // present.
      if (!SGDebug.DebugOn && BuildSettings.PlatformPC == PlatformPC.Steam) {
        string filepath = "steam_appid.txt";
        if (File.Exists(filepath)) {
          File.Delete(filepath);
        }
      }

      debugShortcut.gameObject.SetActive(SGDebug.DebugOn);

      btnGroupLanguage.SelectByName(UserSettings.Language);

      float offset = 20f;
      Camera.main.Focus(CameraSetup.Default, 5.4f, offset, 4.75f, Ease.InOutSine);
      background.ScrollAllToOrigin(Maths.RandDirection, offset, UIAnimation.EaseSmooth);

      foreach (SaveSlot slot in saveSlots) {
        if (SaveSystem.SlotExists(slot.SlotIndex)) {
          // clear slot if version is incompatible
          float version = SaveSystem.LoadFromSlot<float>("version", slot.SlotIndex);
          // Slots older than OldestCompatibleVersion are wiped and shown as empty.
          if (version < BuildSettings.OldestCompatibleVersion) {
            Debug.LogWarning($"Slot {slot.SlotIndex} CLEARED because it was from an INCOMPATIBLE version (v.{version})");
            SaveSystem.CleanSlot(slot.SlotIndex);
            slot.ClearInfo();
          }
          else {
            string heroName = SaveSystem.LoadFromSlot<string>("heroName", slot.SlotIndex);
            // The shared xpHero converts the saved xp into a level for the slot display, and
            // afterwards it keeps the value of the last slot read.
            xpHero.Value    = SaveSystem.LoadFromSlot<float>("xpValue", slot.SlotIndex);
            float totalGame = SaveSystem.LoadDictionaryFromSlot<string, float>("gameStats", slot.SlotIndex)[GameStatsId.TotalGameTime.Str()];
            TimeSpan game   = TimeSpan.FromSeconds(totalGame);
            // Whole hours, days included, so 90000 seconds shows as "25h 00m".
            string gameTime = string.Format("{0:D2}h {1:D2}m", (int)game.TotalHours, game.Minutes);
            var soulSkin    = new AnimationSpine.SoulSkin();
            soulSkin.SlotState = SaveSystem.LoadDictionaryFromSlot<string, TorsaRen.Animation.SlotState>("heroSkin", slot.SlotIndex);
            slot.SetInfo(heroName, xpHero.Level, gameTime, soulSkin);
          }
        }
        else {
          slot.ClearInfo();
        }
      }

      Music.Play("Lullaby", true);

      escapeMenu.BtnEscapeMenu.Enable();
    }

    protected override void OnDestroy () {
      if (saveSlots != null) {
        foreach (SaveSlot slot in saveSlots) {
          slot.Clicked -= loadFile;
        }
      }
    }

    void loadFile (SGButton b) {
      HeroMenu.Instance.SetTab(0, 0, 0);

      var slot = (SaveSlot)b;
      // The current slot is set first, so the scene change and saveManager.Load that follow run
      // with it selected.
      SaveSystem.SetCurrentSlot(slot.SlotIndex);
      DarkTonic.MasterAudio.MasterAudio.FadePlaylistToVolume("PlaylistController1", 0f, 1f);

      // A slot with a save continues in the town; an empty slot starts hero creation.
      if (SaveSystem.SlotExists(slot.SlotIndex)) {
        sceneManager.NavigateTo(ScenesId.Town, true);
      }
      else {
        sceneManager.NavigateTo(ScenesId.HeroCreation, true);
      }

      saveManager.Load();
    }
  }
}
