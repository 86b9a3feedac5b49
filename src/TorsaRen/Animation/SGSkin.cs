using System.Collections.Generic;
using UnityEngine;

namespace TorsaRen.Animation
{
	/// <summary>
	/// Allows to define several slots and attachments at once
	/// </summary>
	public class SGSkin
	{
		/// <summary>
		/// "none" attachment
		/// All names must remains lowercase
		/// </summary>
		public const string AttachmentNone = "none";

		/// <summary>
		/// Void attachment
		/// </summary>
		public const string AttachmentVoid = "";

		/// <summary>
		/// Keyed by slot name; stays null until the first AddSlot, so readers must handle null.
		/// </summary>
		public Dictionary<string, SlotState> SlotState { get; set; }

		#region CONSTRUCT

		public SGSkin() { }

		#endregion


		#region ADD

		/// <summary>
		/// Every slot gets the same attachment and no source slot.
		/// </summary>
		public void AddManySlot(string[] slots, string attachment)
		{
			foreach (string slot in slots)
			{
				AddSlot(slot, attachment);
			}
		}

		/// <summary>
		/// Add the slot.
		/// </summary>
		public void AddSlot(string slot, int attachment, string slotSource = "")
		{
			// Str() is an extension that is not shown here; the int is turned into an attachment
			// name by it.
			AddSlot(slot, attachment.Str(), slotSource);
		}

		/// <summary>
		/// Add the slot.
		/// </summary>
		public void AddSlot(string slot, string attachment = "", string slotSource = "")
		{
			if (SlotState == null)
				SlotState = new Dictionary<string, SlotState>();

			// Dictionary.Add throws on a duplicate slot name, so each slot can be added only once.
			SlotState.Add(slot, new SlotState(attachment, slotSource));
		}

		#endregion

		/// <summary>
		/// Slots missing from the animation are skipped. A slot whose attachment is empty or
		/// unknown is forced hidden through OverHide.
		/// </summary>
		public virtual void Apply(SGAnimation anim, bool debug = false)
		{
			if (SlotState == null)
				return;
			// SetOverHide only changes a field inside a SlotState object, so changing it while
			// iterating the keys is allowed.
			foreach (string slot in SlotState.Keys)
			{
				if (slot != string.Empty)
				{
					SlotState data = SlotState[slot];
					// Only logs. A null anim still reaches HasSlot on the next line.
					if (anim == null)
					{
						Debug.LogError("The SGAnimation provided is null, maybe you forgot to SetAnim().");
					}
					if (anim.HasSlot(slot))
					{
						// With a source slot, the attachment is read from that slot's current
						// state, so the source slot must be in this skin or check logs an error
						// and the lookup throws.
						string attachment = (data.SourceSlot == string.Empty) ? data.Attachment : GetAttachment(data.SourceSlot);

						if(debug)
						{
							Debug.Log("Slot = " + slot);
							Debug.Log("Data SourceSlot = " + data.SourceSlot);
							Debug.Log("Data Attachment = " + data.Attachment);
							Debug.Log("Attachment = " + attachment);
						}

						if (attachment != null && attachment != string.Empty && anim.HasAttachment(slot, attachment))
						{
							if(debug)
								Debug.Log("slot " + slot + " -> " + attachment);
							anim.SetAttachement(slot, attachment);
							SetOverHide(slot, false);
						}
						else
						{
							// OverHide is recomputed on every Apply, so a manual SetOverHide on an
							// applied slot lasts only until the next Apply.
							SetOverHide(slot, true);

							if(debug)
								Debug.Log("SGSkin has not attachment " + attachment + " for slot " + slot);
						}

						// Precedence is OverHide, then OverShow, then Hidden: OverShow beats
						// Hidden, and OverHide beats both.
						bool hidden = data.Hidden;

						if (data.OverShow)
							hidden = false;

						if (data.OverHide)
							hidden = true;

						// Hiding is done by a fully transparent colour, not by removing the
						// attachment.
						anim.SetSlotColor(slot, hidden
							? SGColors.Alpha0
							: data.Color);
						
					}
					else
					{
						if(debug)
							Debug.Log("SGSkin has not slot " + slot);
					}
				}
			}
		}

		/// <summary>
		/// Only logs a missing key. The dictionary access that follows still throws
		/// KeyNotFoundException.
		/// </summary>
		private void check(string slot)
		{
			if (!SlotState.ContainsKey(slot))
			{
				Debug.LogError("SlotState doesn't contains key " + slot);
			}
		}


		#region SLOT STATE

		/// <summary>
		/// Gives the current attachment
		/// </summary>
		public string GetAttachment(string slot)
		{
			check(slot);
			return SlotState[slot].Attachment;
		}

		/// <summary>
		/// Gives the previous attachment of the slot
		/// </summary>
		public string GetPreviousAttachment(string slot)
		{
			check(slot);
			return SlotState[slot].PreviousAttachment;
		}

		/// <summary>
		/// Gives the color
		/// </summary>
		public Color GetColor(string slot)
		{
			check(slot);
			return SlotState[slot].Color;
		}

		/// <summary>
		/// Gives the state
		/// </summary>
		public SlotState GetSlotState(string slot)
		{
			check(slot);
			return SlotState[slot];
		}

		/// <summary>
		/// True if the skin definition has this slot name
		/// </summary>
		public bool HasSlot(string slot)
		{
			if (SlotState == null)
				return false;
			return SlotState.ContainsKey(slot);
		}

		/// <summary>
		/// True if slot should be hidden
		/// </summary>
		public bool IsHidden(string slot)
		{
			check(slot);
			return SlotState[slot].Hidden;
		}

		/// <summary>
		/// Is the slot hidden because of the skin changes
		/// </summary>
		public bool IsOverHide(string slot)
		{
			check(slot);
			return SlotState[slot].OverHide;
		}

		/// <summary>
		/// Is the slot shown because of the skin changes
		/// </summary>
		public bool IsOverShow(string slot)
		{
			check(slot);
			return SlotState[slot].OverShow;
		}

		/// <summary>
		/// True if the attachment applied has the provided type as first characters
		/// </summary>
		public bool IsType(string slot, string type)
		{
			check(slot);
			// Plain prefix match, e.g. an attachment "hat2" with type "hat" gives true. StartsWith
			// without a StringComparison uses the current culture.
			return SlotState[slot].Attachment.StartsWith(type);
		}

		public void RevertAttachment(string slot)
		{
			check(slot);
			// PreviousAttachment falls back to the default attachment when no change has been
			// recorded yet.
			SetAttachment(slot, SlotState[slot].PreviousAttachment);
		}

		/// <summary>
		/// RevertAttachment that doesn't set NONE (use a default one instead)
		/// </summary>
		public void RevertAttachmentSafe(string slot, string defaultAttachment)
		{
			check(slot);
			string prev = SlotState[slot].PreviousAttachment;
			// Skips both "none" and empty, so a slot is never reverted into showing nothing.
			if (prev != SGSkin.AttachmentNone && prev != string.Empty)
			{
				SetAttachment(slot, prev);
			}
			else
			{
				SetAttachment(slot, defaultAttachment);
			}
		}

		public void SetAttachment(string slot, string attachment)
		{
			check(slot);
			// Goes through the SlotState setter, which records the old value as previous unless
			// the old value was "none".
			SlotState[slot].Attachment = attachment;
		}

		public void SetColor(string slot, Color color)
		{
			check(slot);
			SlotState[slot].Color = color;
		}

		public void SetOverHide(string slot, bool active)
		{
			check(slot);
			SlotState[slot].OverHide = active;
		}

		public void SetOverShow(string slot, bool active)
		{
			check(slot);
			SlotState[slot].OverShow = active;
		}

		#endregion


		#region HIDE

		public void Hide(string slot)
		{
			check(slot);
			if (slot == "body") {
				Debug.Log ("HIDE BODY");
			}
			SlotState[slot].Hidden = true;
		}

		public void HideMany(params string[] slots)
		{
			foreach (string slot in slots)
			{
				Hide(slot);
			}
		}

		public void Show(string slot)
		{
			check(slot);
			SlotState[slot].Hidden = false;
		}

		public void ShowMany(params string[] slots)
		{
			foreach (string slot in slots)
			{
				Show(slot);
			}
		}

		public void SetHidden(string slot, bool hidden)
		{
			check(slot);
			if (slot == "body" && hidden) {
				Debug.Log ("HIDE BODY");
			}

			SlotState[slot].Hidden = hidden;
		}

		public void SetManyHidden(bool hidden, params string[] slots)
		{
			foreach (string slot in slots)
			{
				SetHidden(slot, hidden);
			}
		}

		public void SetManyOverHide(bool overhide, params string[] slots)
		{
			foreach (string slot in slots)
			{
				SetOverHide(slot, overhide);
			}
		}

		#endregion

		public override string ToString()
		{
			string str = string.Empty;
			// Throws if no slot was ever added, because SlotState is still null.
			foreach (var kvp in SlotState)
			{
				str += "[" + kvp.Key + "]" + kvp.Value + "\n";
			}
			return str;
		}
	}
}
