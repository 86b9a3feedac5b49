// Stand-in for the Unity UI Extensions outline effects (NicerOutline, BestFitOutline): they hold their colour and distance and draw nothing.
namespace UnityEngine.UI.Extensions {
	public class NicerOutline : Shadow { }

	public class BestFitOutline : Shadow { }
}
