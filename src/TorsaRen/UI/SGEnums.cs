/*
 * Provides small enums for button types, easing curves and mouse buttons. SGBool adds a third
 * state: its default, Undefined, is different from both True and False.
 */
namespace TorsaRen.UI {
	public enum ButtonType {
		Base,
		Card,
	}
}
namespace TorsaRen.utils {
	public enum EasingType
	{
		Step,
		Linear,
		Sine,
		Quadratic,
		Cubic,
		Quartic,
		Quintic,
	}
}
namespace TorsaRen {
	public enum SGBool {
		Undefined,
		True,
		False,
	};
	public enum SGMouseButton {
		Left,
		Right,
		Wheel,
		None,
	}
}
