/*
 * Provides developer cheat keys for testing, active only while SGDebug.IsPressing holds. Zenject
 * fills the state objects through Init, and Update reads the keyboard each frame. It then picks
 * one action from an else-if chain of keys, so at most one of those actions runs per frame. Many
 * actions depend on ScenesManager.CurrSceneId and reload the current scene so the changed state
 * shows on screen. The day keys, L and the time-scale handling run before that chain on every
 * frame where debug is active.
 */
using UnityEngine;
using Zenject;
using heroMenu;
using resources;
using system;
using TorsaRen;

using SoulSkin = AnimationSpine.SoulSkin;

using SGUtils = TorsaRen.SGUtils;

using GameStats = TorsaRen.GameStats;
public class DebugHelper : SGBehaviour {
	
	/// <summary>
	/// Caches the object found under the name "UI" when hiding. GameObject.Find only returns active
	/// objects, so this stored reference is what lets the next U press turn the UI back on.
	/// </summary>
	GameObject lastUIHidden;
	bool hideUI;
	
	LootManager lootManager;
	LootFactory lootFactory;
	Hero.EquipmentState equipmentState;
	Training.TrainingState trainingState;
	Days days;
	SoulSkin heroSkin;
	ScenesManager scenesManager;
	Hero.ItemState itemState;
	Map.StagesState stagesState;
	Town.TownState townState;
	Tutorial tutorial;
	Money money;
	XpHero xpHero;
	XpPet xpPet;
	Home.HomeState homeState;
	Merc.MercState mercState;
	Pet.PetState petState;
	DialogState npcDialogState;
	EscapeMenu escapeMenu;
	LogoAnim logoAnim;
	
	#region ZENJECT
	
	/// <summary>
	/// Zenject method injection that copies every dependency into a field. The hero skin is
	/// resolved by the "SkinHero" id, so a binding with that id must exist.
	/// </summary>
	[Inject]
	void Init(
		ScenesManager scenesManager,
		LootManager lootManager,
		LootFactory lootFactory,
		Hero.EquipmentState equipmentState,
		Days days,
		Map.StagesState stagesState,
		Home.HomeState homeState,
		Merc.MercState mercState,
		Pet.PetState petState,
		Hero.ItemState itemState,
		Training.TrainingState trainingState,
		[Inject(Id = "SkinHero")] SoulSkin heroSkin,
		Town.TownState townState,
		Tutorial tutorial,
		Money money,
		XpHero xpHero,
		XpPet xpPet,
		DialogState npcDialogState,
		EscapeMenu escapeMenu,
		LogoAnim logoAnim)
		
	{
		this.lootManager = lootManager;
		this.lootFactory = lootFactory;
		this.equipmentState = equipmentState;
		this.trainingState = trainingState;
		this.days = days;
		this.heroSkin = heroSkin;
		this.scenesManager = scenesManager;
		this.itemState = itemState;
		this.stagesState = stagesState;
		this.townState = townState;
		this.tutorial = tutorial;
		this.money = money;
		this.xpHero = xpHero;
		this.xpPet = xpPet;
		this.homeState = homeState;
		this.mercState = mercState;
		this.petState = petState;
		this.npcDialogState = npcDialogState;
		this.escapeMenu = escapeMenu;
		this.logoAnim = logoAnim;
	}
	#endregion
	
	void Update() {
		
		// All cheats are gated here. Without debug being active, Update does nothing.
		if (SGDebug.IsPressing) {
			
			if (Input.GetKeyDown(KeyCode.L)) {
				UISettings.UILockLog();
			}
				
			ScenesId currSceneId = scenesManager.CurrSceneId;
			
			SGDebug.HandleTimeScale();
			
			// GetKey, not GetKeyDown, so days advance on every held frame: 0.25 per frame with D,
			// 0.04 per frame with H. The total depends on frame count, not real time.
			if (Input.GetKey(KeyCode.D)) {
				days.Increase(0.25f);
			}
			if (Input.GetKey(KeyCode.H)) {
				days.Increase(0.04f);
			}
			
			// C must be held and T freshly pressed, so holding C alone never skips the tutorial.
			if (Input.GetKey(KeyCode.C) && Input.GetKeyDown(KeyCode.T)) {
				tutorial.Skip();
			}
			
			if (Input.GetKeyDown(KeyCode.A)) {
				// When the hero menu is open, A unlocks equipment and items and closes the menu,
				// whatever the scene. Otherwise the unlock depends on the current scene.
				if (heroMenu.HeroMenu.Instance.gameObject.activeInHierarchy) {
					equipmentState.DebugUnlockAll();
					itemState.DebugUnlockAll();
					heroMenu.HeroMenu.Instance.Close();
				} else {
					
					if (currSceneId == ScenesId.Map) {
						stagesState.DebugUnlockAll();
					} else if (currSceneId == ScenesId.Town) {
						townState.DebugUnlock();
					} else if (currSceneId == ScenesId.Training) {
						
						// Marks every main stat as unlocked for training. It then grants and
						// equips a leather shield, a basic bow and a basic throw, so the training
						// elements that need them can be used. Equipment keys are the slot name
						// followed by the set id.
						foreach (Hero.MainStats value in SGUtils.EnumToArray<Hero.MainStats>())
							trainingState.Unlocked[value.str()] = true;
						
						equipmentState.State["Shield" + SetId.Leather].Owned = true;
						equipmentState.State["Bow" + SetId.Basic].Owned = true;
						equipmentState.State["Throw" + SetId.Basic].Owned = true;
						
						heroSkin.SetAttachment("Shield", SetId.Leather.str());
						heroSkin.SetAttachment("Bow", "Bow" + SetId.Basic);
						heroSkin.SetAttachment("Throw", "Throw" + SetId.Basic);
					} else if (currSceneId == ScenesId.Home) {
						homeState.DebugBuildAll();
					} else if (currSceneId == ScenesId.Tavern) {
						mercState.DebugUnlock();
					} else if (currSceneId == ScenesId.PetsGarden) {
						petState.DebugUnlockAll();
					} else if (currSceneId == ScenesId.MuseumGallery) {
						// Adds one kill for every NPC so the gallery has something to show. The
						// stat key is the NPC name followed by the Killed suffix.
						foreach (NpcId npc in SGUtils.EnumToArray<NpcId>())
							GameStats.Increase(npc + GameStatsId.Killed.str(), 1f);
					} else if (currSceneId == ScenesId.MuseumAquarium) {
						foreach (Fishing.CatchId catchId in SGUtils.EnumToArray<Fishing.CatchId>())
							GameStats.Increase(catchId + GameStatsId.Caught.str(), 1f);
					} else if (currSceneId == ScenesId.Museum) {
						foreach (Hero.ItemId book in Hero.ItemHelper.Books)
							itemState.Acquire(book);
					}
				}
				
				// Reloads the same scene after any A action so the unlocked state is rebuilt.
				scenesManager.LoadScene(currSceneId);
				
			} else if (Input.GetKeyDown(KeyCode.R)) {
				
				// R resets state for the current scene. Holding T as well also resets the
				// said-dialogue record of that scene's NPC. In the tavern, holding H is passed to
				// the merc reset as its flag.
				if (currSceneId == ScenesId.Blacksmith) {
					if (Input.GetKey(KeyCode.T))
						npcDialogState.DebugResetSaidFor(NpcTownId.Blacksmith);
				} else if (currSceneId == ScenesId.Home) {
					
					homeState.DebugDestructAll();
					
				} else if (currSceneId == ScenesId.Tavern) {
					mercState.DebugReset(Input.GetKey(KeyCode.H));
					
					if (Input.GetKey(KeyCode.T))
						npcDialogState.DebugResetSaidFor(NpcTownId.Barman);
				} else if (currSceneId == ScenesId.HeroMenu) {
					equipmentState.DebugReset();
					itemState.DebugReset();
				} else if (currSceneId == ScenesId.Market) {
					itemState.DebugReset();
					
					if (Input.GetKey(KeyCode.T))
						npcDialogState.DebugResetSaidFor(NpcTownId.Merchant1);
					if (Input.GetKey(KeyCode.T))
						npcDialogState.DebugResetSaidFor(NpcTownId.Merchant2);
				} else if (currSceneId == ScenesId.Map) {
					stagesState.DebugResetAll();
				}
				
				// Reloads after every reset, including scenes with no matching branch.
				scenesManager.LoadScene(currSceneId);
			
			} else if (Input.GetKey(KeyCode.X)) {
				if (Input.GetKey(KeyCode.I))
					xpHero.Increase(xpHero.Needed / 30f);
				if (Input.GetKey(KeyCode.U))
					xpHero.Increase(xpHero.Needed);
				
				if (Input.GetKey(KeyCode.P))
					xpPet.Increase(xpPet.Needed / 30f);
				
				if (Input.GetKey(KeyCode.L)) {
					Debug.Log("Xp Pet "+xpPet);
					Debug.Log("Xp Hero "+xpHero);
				}
				
			} else if (Input.GetKeyDown(KeyCode.I)) {
				if (currSceneId == ScenesId.Tavern) {
					mercState.DebugIncreaseContractDone();
				} else if (currSceneId == ScenesId.MuseumAquarium) {
					foreach (Fishing.CatchId catchId in SGUtils.EnumToArray<Fishing.CatchId>())
						GameStats.Increase(catchId + GameStatsId.Caught.str(), 1f);
				}
				
			} else if (Input.GetKey(KeyCode.I)) {
				
				// The map branch reloads the scene on every held frame, unlocking chapters one
				// after another. The item branches acquire one item per frame.
				if (currSceneId == ScenesId.Map) {
					stagesState.DebugUnlockNextChapter();
					scenesManager.LoadScene(currSceneId);
				} else if (currSceneId == ScenesId.Market) {
					itemState.Acquire(Hero.ItemId.Coupon);
				} else if (currSceneId == ScenesId.PetsGarden) {
					itemState.Acquire(Hero.ItemId.PetFood);
				} else if (currSceneId == ScenesId.Museum) {
					itemState.Acquire(Hero.ItemId.Clover);
				}
				
			} else if (Input.GetKeyDown(KeyCode.S)) {
				GameStats.Log();
			} else if (Input.GetKey(KeyCode.B)) {
				
				// Later checks overwrite earlier ones, so a numpad digit pressed on the same frame
				// wins over KeypadPlus. KeypadPlus grows money geometrically. For example, with
				// 100 money it adds 10 + 50 = 60, giving 160. Nothing is added when toAdd stays 0.
				float toAdd = 0f;
				
				if (Input.GetKey(KeyCode.KeypadPlus))
					toAdd = 10 + (money.Value / 2f);
				if (Input.GetKeyDown(KeyCode.Keypad1))
					toAdd = 100;
				if (Input.GetKeyDown(KeyCode.Keypad2))
					toAdd = 100*1000;
				if (Input.GetKeyDown(KeyCode.Keypad3))
					toAdd = 100*1000*1000;
				if (Input.GetKeyDown(KeyCode.Keypad4))
					toAdd = 1e11f;
				if (Input.GetKeyDown(KeyCode.Keypad5))
					toAdd = 1e14f;
				if (Input.GetKeyDown(KeyCode.Keypad6))
					toAdd = 1e17f;
				if (Input.GetKeyDown(KeyCode.Keypad7))
					toAdd = 1e20f;
				if (toAdd != 0)
					money.Increase(toAdd);
			
			} else if (Input.GetKeyDown(KeyCode.U)) {
				
				// The cached UI object is toggled by its own active state, while the escape button
				// and money view are each flipped from their current state. They stay in step only
				// if they started in step.
				hideUI = !hideUI;
				if (hideUI)
					lastUIHidden = GameObject.Find("UI");
				
				if (lastUIHidden != null)
					lastUIHidden.SetActive(!lastUIHidden.activeSelf);
				
				escapeMenu.BtnEscapeMenu.SetEnable(!escapeMenu.BtnEscapeMenu.IsActive());
				
				MoneyView.Instance.SetEnable(!MoneyView.Instance.IsActive());
				
			} else if (Input.GetKeyDown(KeyCode.Y)) {
				logoAnim.Pop();
			}
		}
	}
}
