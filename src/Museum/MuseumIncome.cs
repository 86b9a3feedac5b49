/*
 * Runs the museum income UI: two MoneyBox readouts of museum and player income, plus a purse
 * button for the stashed money. updatePurse runs at Start and on each stash Changed event.
 * Clicking the purse withdraws the whole stash, spawns loot from it and plays a squash-then-shrink
 * tween. Update shows or hides the register and purse alerts every frame from AlertTownState.
 */
namespace Museum
{
	using DG.Tweening;
	using resources;
	using TorsaRen;
	using TorsaRen.UI;
	using Town;
	using UnityEngine;
	using UnityEngine.UI;
	using Zenject;

	public class MuseumIncome : SGBehaviour
	{
		[SerializeField]
		private ObjectSpawner incomeSpawner;

		[SerializeField]
		private GameObject alertRegister;

		[SerializeField]
		private AlertIcon alertPurse;

		private MoneyBox museumIncome;

		private MoneyBox purseValue;

		private SGButton purse;

		private Image purseIcon;

		private SpritePool purseSprites;

		private MuseumStashState stash;

		private LootFactory lootFactory;

		private AlertTownState alertState;

		public MoneyBox PlayerIncome { get; private set; }

		private float purseFillRatio
		{
			get
			{
				// Days stocked over 7, clamped to 0..1; 3.5 days gives 0.5, and 10 days gives 1.
				return Mathf.Clamp(this.stash.DayStocked / 7f, 0f, 1f);
			}
		}

		[Inject]
		private void Init(MuseumStashState stash, LootFactory lootFactory, AlertTownState alertState)
		{
			this.stash = stash;
			this.lootFactory = lootFactory;
			this.alertState = alertState;
		}

		protected override void Start()
		{
			this.museumIncome = gameObject.GetComponentNamed<MoneyBox>("MuseumIncomeValue", true);
			this.PlayerIncome = gameObject.GetComponentNamed<MoneyBox>("PlayerIncomeValue", true);
			this.purse = gameObject.GetComponentNamed<SGButton>("Purse", true);
			this.purseValue = this.purse.gameObject.GetComponentNamed<MoneyBox>("PurseValue", true);
			this.purseIcon = this.purse.gameObject.GetComponentNamed<Image>("PurseIcon", true);
			this.purseSprites = new SpritePool("Sprites/Purse/", new string[0]);
			// Adds the sprites "Purse1" to "Purse5" from Sprites/Purse/ to the pool.
			for (int i = 1; i <= 5; i++)
			{
				this.purseSprites.Add(new string[]
				{
					"Purse" + i
				});
			}
			this.incomeSpawner.SortingOrderOrigin = 1000;
			this.updatePurse();
			this.UpdateIncomesInfo();
			this.alertPurse.SetIcon(AlertId.Purse, 0, 1f);
			this.purse.Clicked += this.onClickPurse;
			this.stash.Changed += this.updatePurse;
		}

		private void onClickPurse(SGButton btn)
		{
			// The spawn point rises with the fill, 0.1 + 1.5 × ratio above the icon: 0.85 at half
			// fill and 1.6 when full.
			Vector2 spawnPosition = this.purseIcon.transform.position + new Vector3(0f, 0.1f + 1.5f * this.purseFillRatio);
			// At half fill this spawns 2 + (int)7.5 = 9 loot pieces, and a full purse spawns 17.
			int lootCount = 2 + (int)(this.purseFillRatio * 15f);
			// Withdraw empties the stash and raises Changed, so updatePurse runs inside this call
			// and turns the purse and icon off. The next two lines then keep the button off but
			// show the icon again for the tween.
			this.incomeSpawner.Spawn<Loot>(this.lootFactory.MuseumIncome(this.stash.Withdraw(), lootCount), spawnPosition, 1f, 0f);
			this.purse.enabled = false;
			this.purseIcon.enabled = true;
			this.purse.transform.localScale = new Vector3(1.45f, 0.55f);
			// Both axes spring back to 1 together over 0.7 s, then the purse shrinks to 0.001 over
			// 0.3 s. updatePurse restores scale 1 when the stash refills.
			DOTween.Sequence().Append(this.purse.transform.DOScaleX(1f, 0.7f).SetEase(Ease.OutElastic)).Join(this.purse.transform.DOScaleY(1f, 0.7f).SetEase(Ease.OutElastic)).Append(this.purse.transform.DOScale(0.001f, 0.3f).SetEase(Ease.InCubic));
			Particles.Play(ParticleId.CompletionSmall, spawnPosition, 0f, string.Empty, false);
			Particles.Play(ParticleId.SmokePuffsTiny, spawnPosition, 0f, string.Empty, false);
		}

		protected override void OnDestroy()
		{
			if (this.purse != null)
			{
				this.purse.Clicked -= this.onClickPurse;
			}
			if (this.stash != null)
			{
				this.stash.Changed -= this.updatePurse;
			}
		}

		public void UpdateIncomesInfo()
		{
			this.museumIncome.SetValue(this.stash.MuseumIncome);
			this.PlayerIncome.SetValue(this.stash.PlayerIncome);
		}

		private void updatePurse()
		{
			// Only an exactly zero stash counts as empty.
			bool empty = this.stash.Value == 0f;
			this.purse.enabled = (this.purseIcon.enabled = !empty);
			this.purseValue.SetValue(this.stash.Value);
			this.purseValue.gameObject.SetActive(!empty);
			if (!empty)
			{
				this.purse.transform.localScale = Vector2.one;
				// The sprite index is ceil(ratio × 4), which runs from 0 to 4; at half fill it is
				// 2.
				this.purseIcon.sprite = this.purseSprites.Get(Mathf.CeilToInt(this.purseFillRatio * 4f));
				this.purseIcon.SetNativeSize();
			}
		}

		private void Update()
		{
			this.alertRegister.SetActive(this.alertState.MuseumSoulon());
			this.alertPurse.gameObject.SetActive(this.alertState.MuseumPurse());
		}
	}
}
