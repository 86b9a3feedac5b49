using TorsaRen;

namespace Fishing
{
	/// <summary>The panel explaining the fishing controls, shown in the lake background once a rod is owned.</summary>
	public class FishingTutoPanel : SGBehaviour
	{
	}
}
