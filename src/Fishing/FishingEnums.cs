/*
 * Lists fishing catches and depths; Depth values run 0 to 3 from Close to Max.
 */
namespace Fishing {
	public enum CatchId {
		Ball,
		Blue,
		Brown,
		Cyan,
		Dolphin,
		Fire,
		Golden,
		Green,
		Purple,
		Red,
		Yellow
	}
	public enum Depth {
		Close,
		Medium,
		Far,
		Max
	}
}
