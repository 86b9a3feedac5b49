/*
 * Data-only fighter panel whose widgets are assigned in the inspector; it has no behaviour of its
 * own.
 */
using Hero;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine.UI;
using UnityEngine;
using I2.Loc;

namespace Combat
{
	public class FighterUI : SGUIElement
	{
		public Text Level;

		public Localize NameLoc;

		public Text Name;

		public Bar HealthBar;

		public GameObject Selection;

		public StatusIconManager StatusIcons;

		public SGButton Button;
	}
}
