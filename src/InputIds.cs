/*
 * Names the input actions and binds them to keys and mouse buttons through SGInput. SetBindings
 * chooses skill and movement keys by keyboard layout, then applies the bindings shared by every
 * layout. Several actions share one input: left mouse serves Prompt, Block and Fishing, Space
 * serves AtkBow and Fishing, and Tab serves Inventory and SwitchTarget.
 */
using UnityEngine;
using TorsaRen;
using KeyboardLayoutType = TorsaRen.UserSettings.KeyboardLayoutType;
public static class InputIds {
	
	public const string
		AtkBow = "AtkBow",
		Block = "Block",
		Dodge = "Dodge",
		Fishing = "Fishing",
		Flute = "Flute",
		Inventory = "Inventory",
		Potion1 = "Potion1",
		Potion2 = "Potion2",
		Potion3 = "Potion3",
		Prompt = "Prompt",
		Skill1 = "Skill1",
		Skill2 = "Skill2",
		Skill3 = "Skill3",
		Skill4 = "Skill4",
		Skill5 = "Skill5",
		Skill6 = "Skill6",
		Skill7 = "Skill7",
		Skill8 = "Skill8",
		Skill9 = "Skill9",
		Skill10 = "Skill10",
		SwitchTarget = "SwitchTarget";
	
	
	/// <summary>
	/// A layout other than QWERTY or AZERTY gets no skill or movement bindings, only the shared
	/// ones below. Skill9 and Skill10 receive no binding here.
	/// </summary>
	public static void SetBindings(KeyboardLayoutType layout) {
		
		if (layout == KeyboardLayoutType.QWERTY) {
			
			SGInput.SetBinding(Skill1, KeyCode.Q);
			SGInput.SetBinding(Skill2, KeyCode.W);
			SGInput.SetBinding(Skill3, KeyCode.E);
			SGInput.SetBinding(Skill4, KeyCode.R);
			SGInput.SetBinding(Skill5, KeyCode.A);
			SGInput.SetBinding(Skill6, KeyCode.S);
			SGInput.SetBinding(Skill7, KeyCode.D);
			SGInput.SetBinding(Skill8, KeyCode.F);
			// Movement actions get two keys each, an arrow and a letter. In QWERTY the letters W,
			// A, S and D are also skill keys.
			SGInput.SetBinding("Right", KeyCode.RightArrow, KeyCode.D);
			SGInput.SetBinding("Left", KeyCode.LeftArrow, KeyCode.A);
			SGInput.SetBinding("Up", KeyCode.UpArrow, KeyCode.W);
			SGInput.SetBinding("Down", KeyCode.DownArrow, KeyCode.S);
			
		} else if (layout == KeyboardLayoutType.AZERTY) {
			// AZERTY moves the letter keys to where QWERTY letters sit physically: A for Skill1, Z
			// for Skill2 and Q for Skill5, with Z/Q/S/D for movement.
			SGInput.SetBinding(Skill1, KeyCode.A);
			SGInput.SetBinding(Skill2, KeyCode.Z);
			SGInput.SetBinding(Skill3, KeyCode.E);
			SGInput.SetBinding(Skill4, KeyCode.R);
			SGInput.SetBinding(Skill5, KeyCode.Q);
			SGInput.SetBinding(Skill6, KeyCode.S);
			SGInput.SetBinding(Skill7, KeyCode.D);
			SGInput.SetBinding(Skill8, KeyCode.F);
			SGInput.SetBinding("Right", KeyCode.RightArrow, KeyCode.D);
			SGInput.SetBinding("Left", KeyCode.LeftArrow, KeyCode.Q);
			SGInput.SetBinding("Up", KeyCode.UpArrow, KeyCode.Z);
			SGInput.SetBinding("Down", KeyCode.DownArrow, KeyCode.S);
		}
		
		// Layout-independent bindings, applied after the layout branch for every layout.
		SGInput.SetBinding(Prompt, SGMouseButton.Left);
		SGInput.SetBinding(Inventory, KeyCode.Tab);
		SGInput.SetBinding("Pause", KeyCode.Escape);
		SGInput.SetBinding(AtkBow, KeyCode.Space);
		SGInput.SetBinding(Block, SGMouseButton.Left);
		SGInput.SetBinding(Dodge, SGMouseButton.Right);
		SGInput.SetBinding(InputIds.Fishing, KeyCode.Space);
		SGInput.SetBinding(InputIds.Fishing, SGMouseButton.Left);
		SGInput.SetBinding(SwitchTarget, KeyCode.Tab);
		SGInput.SetBinding(Potion1, KeyCode.Alpha1);
		SGInput.SetBinding(Potion2, KeyCode.Alpha2);
		SGInput.SetBinding(Potion3, KeyCode.Alpha3);
		SGInput.SetBinding(Flute, KeyCode.Alpha4);
	}
}
