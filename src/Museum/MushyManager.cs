using Hero;
using resources;
using UnityEngine;
using TorsaRen;
using System.Collections.Generic;
using Zenject;
using Training;

namespace Museum
{
	public class MushyManager : SGBehaviour
	{
		[SerializeField] private ObjectSpawner lootSpawner = null;
		[SerializeField] private ItemView cloverSource = null;
		[SerializeField] private StatsGainPopUp statsPopUp = null;

		private MushyView mushy;

		[SerializeField] private AlertIcon alert;
		private MushyData mushyData;
		private HeroState heroState;
		private StatsGain statsGain;
		private LootFactory lootFactory;
		private TrainingState trainingState;
		private Town.TownState townState;
		private Town.AlertTownState alertState;

		[Inject]
		private void Init(MushyData mushyData, HeroState heroState, StatsGain statsGain, LootFactory lootFactory, TrainingState trainingState, Town.TownState townState, Town.AlertTownState alertState)
		{
			this.mushyData = mushyData;
			this.heroState = heroState;
			this.statsGain = statsGain;
			this.lootFactory = lootFactory;
			this.townState = townState;
			this.trainingState = trainingState;
			this.alertState = alertState;
		}

		protected override void Awake()
		{
			base.Awake();

			mushy = GetComponent<MushyView>();
			mushy.Button.Held += onHeld;
			mushy.Button.Enter += onEnter;
			mushy.Button.Exit += onExit;
			mushy.PopReward += onPopReward;
			alert.SetIcon(AlertId.Clover);
			statsPopUp.Enable();
		}

		private void onEnter(GameObject go)
		{
			mushy.Rise();
		}

		private void onExit(GameObject go)
		{
			mushy.Hide();
		}

		private void onHeld(GameObject go)
		{
			if((!mushy.Anim.IsPlaying(MushyView.AnimId.Feed) || mushy.Anim.CanBeCut) && !DarkTonic.MasterAudio.MasterAudio.IsSoundGroupPlaying("Denied") && !lootSpawner.enabled && cloverSource.TryUse(transform))
			{
				mushy.Feed();
			}
		}


		private void onPopReward()
		{			
			GameStats.Increase(GameStatsId.TotalCloverGiven);

			int rarity = Maths.RandWeighted(mushyData.RarityChance);			
			MainStats stats = Maths.RandWeighted(mushyData.StatsChance(trainingState)).ToEnum<MainStats>();
			int level = heroState.Stats[stats.Str()];
			int statsGainValue = statsGain.FromMushy(rarity);

			mushyData.RewardChance[MushyReward.StatsPoints] = StatsRankHelper.WouldRankUp(stats, level, statsGainValue) ? 0 : MushyData.StatsPointChance;
			mushyData.RewardChance[MushyReward.Consumable] = townState.Get(ScenesId.Market) ? MushyData.ConsumableChance : 0;
			MushyReward reward = Maths.RandWeighted(mushyData.RewardChance);

			if(reward == MushyReward.StatsPoints)
			{
				Sfx.Play(SfxId.StatsUp);
				heroState.IncreaseStats(stats, statsGainValue);
				statsPopUp.transform.localScale = Vector2.one * (.65f + (rarity - 1) / 2.4f);
				statsPopUp.Pop(statsGainValue, stats);
			}
			else
			{
				List<Loot> rewards = lootFactory.Mushy(reward, rarity);
				lootSpawner.Spawn(rewards, transform.position);
			}

			Sfx.Play("Rewards" + rarity, 1f);
			Particles.Play(("MushyRewards" + rarity).ToEnum<ParticleId>(), mushy.Anim.BonePointPos);

			if(rarity == 3)
				SGTime.SlowMotion(.05f, .7f, .2f);
		}

		protected override void OnDestroy()
		{
			mushy.Button.Held -= onHeld;
			mushy.Button.Enter -= onEnter;
			mushy.Button.Exit -= onExit;
			mushy.PopReward -= onPopReward;
		}

		private void Update()
		{
			alert.gameObject.SetActive(alertState.MuseumMushy());
		}
	}
}
