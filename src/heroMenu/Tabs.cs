/*
 * Lists the hero menu tabs with explicit values 0 to 2, which match their declared order.
 */
using UnityEngine;

using DG.Tweening;

using TorsaRen;
using TorsaRen.UI;
using Hero;
namespace heroMenu {
	public enum Tabs {
		STATS = 0,
		INVENTORY = 1,
		SKILLS = 2,
	}
}
