/*
 * Hands out loot during combat and holds back screen navigation until it has been picked up.
 * Zenject injects the loot factory, loot manager and tutorial, and the first injected instance
 * becomes the static Instance. Start points every result button at one check that forces
 * collection while any spawner still holds loot. Enemy kills and pickpockets queue their drops on
 * the first free enemy spawner, and clicking the chest spawns the stage's battle chest.
 */
using System.Collections;
using System.Collections.Generic;
using resources;
using TorsaRen;
using UnityEngine;
using TorsaRen.UI;
using Zenject;

namespace Combat
{
	public class CombatLoot : SGBehaviour
	{
		public static CombatLoot Instance;

		[SerializeField]
		private CombatUI ui;
		[SerializeField]
		private ObjectSpawner lootChestSpawner;
		[SerializeField]
		private ObjectSpawner[] lootEnemySpawners;
		[SerializeField]
		private Chest chest;

		public Map.StageDataStru CurrStageData { get; set; }
		public Chest Chest { get { return chest; } }

		private LootManager lootManager;
		private LootFactory lootFactory;
		private Tutorial tutorial;

		[Inject]
		private void Init(LootFactory lootFactory, LootManager lootManager,
			Tutorial tutorial)
		{
			this.lootFactory = lootFactory;
			this.lootManager = lootManager;
			this.tutorial = tutorial;

			// Later instances keep their injected services but do not replace the static
			// reference.
			if (Instance == null)
				Instance = this;
		}

		protected override void Start()
		{
			base.Start();
			ui.ButtonBack.Clickable = checkLootBeforeNavigate;
			ui.ButtonContinue.Clickable = checkLootBeforeNavigate;
			ui.ButtonRetry.Clickable = checkLootBeforeNavigate;
			ui.ButtonGoMap.Clickable = checkLootBeforeNavigate;
			ui.ButtonGoTraining.Clickable = checkLootBeforeNavigate;

			// The same sorting origin of 1000 on every spawner draws all loot on one layer band.
			lootChestSpawner.SortingOrderOrigin = 1000;
			foreach (var spawner in lootEnemySpawners)
				spawner.SortingOrderOrigin = 1000;

			chest.Button.Click += openChest;
		}

		/// <summary>
		/// Return true if loot empty
		/// </summary>
		private bool checkLootBeforeNavigate()
		{
			var isEmpty = true;
			foreach (var spawner in lootEnemySpawners)
				if (!spawner.IsEmpty)
					isEmpty = false;

			// When any spawner still holds loot, collection is forced and false is returned, so
			// the caller does not go on this time.
			if (!lootChestSpawner.IsEmpty || !isEmpty)
			{
				lootManager.ForceCollectAll();
				return false;
			}
			else
				return true;
		}

		/// <summary>
		/// First enemy spawner not busy, or null when all are spawning; the loot then waits for one
		/// to free.
		/// </summary>
		private ObjectSpawner availableLootEnemySpawner {
			get {
				foreach (var spawner in lootEnemySpawners)
					if (!spawner.IsSpawning)
						return spawner;
				return null;
			}
		}

		public void LootEnemy(FighterEnemy enemy)
		{
			// The drop is rolled now from the enemy's level, and the position is copied as a
			// struct, so later movement of the enemy does not shift where the loot lands.
			StartCoroutine(spawnEnemyLoot(lootFactory.EnemyDrop(enemy.Level), enemy.transform.position + Vector3.up));
		}

		/// <summary>
		/// Runs at once up to its first wait, so a free spawner takes the drop in the same frame.
		/// </summary>
		private IEnumerator spawnEnemyLoot(List<Loot> drop, Vector3 position)
		{
			ObjectSpawner spawner;
			// Checks once per frame until some enemy spawner stops spawning.
			while ((spawner = availableLootEnemySpawner) == null)
				yield return null;
			spawner.Spawn(drop, position);
		}

		public void LootPickpocket(Fighter fighter, FighterHero hero)
		{
			var enemy = fighter as FighterEnemy;

			// Also returns when the fighter is not an enemy.
			if (enemy == null || hero == null)
				return;

			StartCoroutine(spawnEnemyLoot(lootFactory.EnemyPickpocket(enemy.Level), hero.transform.position + Vector3.up + Vector3.right));
		}

		protected override void OnDestroy()
		{
			base.OnDestroy ();
			// Unity's null check also covers a chest that was destroyed first.
			if (chest != null)
				chest.Button.Click -= openChest;
		}

		private void openChest(GameObject go)
		{
			// While the tutorial runs, the chest opens only at its battle-chest step.
			if (!Tutorial.Running || Tutorial.StepBattleChest == Tutorial.Step)
			{
				chest.Open();
				lootChestSpawner.Spawn(lootFactory.BattleChest(CurrStageData), chest.transform.position + Vector3.up * 0.65f, 1, 0.57f);
				ui.DisplayButtonResult(true);

				// Runs after every opening that passes the check, including outside the tutorial.
				tutorial.NextStep();
			}
		}
	}
}
