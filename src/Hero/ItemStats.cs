/*
 * Turns the owned lucky clover level into chance values: level 3 gives 6 per kill and 11 in
 * training.
 */
using TorsaRen;
using Zenject;

namespace Hero
{
	public class ItemStats
	{
		private ItemState state;
		
		[Inject]
		public void Init(ItemState state)
		{
			this.state = state;
		}
		
		public float CloverChanceKill { get { return state.LuckyCloverLevel * 2; } }

		public float CloverChanceTraining { get { return 2 + state.LuckyCloverLevel * 3; } }
	}
}
