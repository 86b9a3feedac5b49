using System;
using UnityEngine;

namespace TorsaRen.Animation
{
	/// <summary>
	/// Defines a slot
	/// </summary>
	[System.Serializable]
	public class SlotState
	{
		[SerializeField]
		private string attachment;
		[SerializeField]
		private string defaultAttachment;
		[SerializeField]
		private string previousAttachment;
		[SerializeField]
		private string sourceSlot;
		[SerializeField]
		private Color color;
		[SerializeField]
		private bool hidden;
		[SerializeField]
		private bool overHide;
		[SerializeField]
		private bool overShow;


		#region CONSTRUCT
		/// <summary>
		/// Define a slot
		/// </summary>
		/// <param name="attachment">Texture to apply to the slot</param>
		/// <param name="source">(facultative) Source slot where take the given texture</param>
		public SlotState(string attachment, string source)
		{
			// The first attachment also becomes the default that PreviousAttachment falls back to.
			this.defaultAttachment = attachment;
			// Set through the property, so the null before it becomes previousAttachment.
			// PreviousAttachment compares that null with string.Empty, which is false, so it
			// returns null rather than the default.
			this.Attachment = attachment;
			this.sourceSlot = source;
			this.hidden = false;
			this.previousAttachment = string.Empty;
			// White, fully opaque, so the slot is not tinted.
			this.color = new Color(1, 1, 1, 1);
			this.overHide = false;
			this.overShow = false;
		}
		#endregion

		/// <summary>
		/// Gives the current attachment
		/// </summary>
		public string Attachment
		{
			get { return this.attachment; }
			set
			{
				string prev = this.attachment;
				this.attachment = value;
				// "none" is never stored as the previous attachment, so a revert after hiding
				// through "none" goes back to the last real attachment.
				if (prev != SGSkin.AttachmentNone)
					this.previousAttachment = prev;
			}
		}

		/// <summary>
		/// Gives the default attachment
		/// </summary>
		public string DefaultAttachment
		{
			get { return this.defaultAttachment; }
		}

		/// <summary>
		/// Gives the previous attachment of the slot
		/// </summary>
		public string PreviousAttachment
		{
			// An empty previous value means no change was recorded, so the default is used.
			get { return this.previousAttachment == string.Empty ? this.defaultAttachment : this.previousAttachment; }
		}

		/// <summary>
		/// Gives slot of reference
		/// </summary>
		public string SourceSlot
		{
			get { return this.sourceSlot; }
		}

		/// <summary>
		/// Gives color
		/// </summary>
		public Color Color
		{
			get { return this.color; }
			set { this.color = value; }
		}

		/// <summary>
		/// Should the slot be hidden ? (used by SGSkin)
		/// </summary>
		public bool Hidden
		{
			get { return this.hidden; }
			set { this.hidden = value; }
		}

		/// <summary>
		/// Is the slot hidden because of the skin changes
		/// </summary>
		public bool OverHide
		{
			get { return this.overHide; }
			set { this.overHide = value; }
		}

		/// <summary>
		/// Is the slot shown because of the skin changes
		/// </summary>
		public bool OverShow
		{
			get { return this.overShow; }
			set { this.overShow = value; }
		}

		public override string ToString()
		{
			return attachment +
			       ", default = " + defaultAttachment +
			       ", previous = " + previousAttachment +
			       ", overHide = " + overHide +
			       ", overShow = " + overShow +
			       ", hidden = " + hidden;
		}
	}
}
