// Stand-in for the Spine runtime's skeleton model (Skeleton, SkeletonData, Bone, Slot, Skin, Attachment, ExposedList).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Spine {
	/// <summary>A List whose backing array is public, as the runtime has it.</summary>
	public class ExposedList<T> : IEnumerable<T> {
		public T[] Items = new T[4];
		public int Count;
		public void Add(T item) {
			if (Count == Items.Length) Array.Resize(ref Items, Items.Length * 2);
			Items[Count++] = item;
		}
		public void EnsureCapacity(int min) { if (Items.Length < min) Array.Resize(ref Items, Math.Max(min, Items.Length * 2)); }
		public void Clear() { Array.Clear(Items, 0, Count); Count = 0; }
		public IEnumerator<T> GetEnumerator() { for (int i = 0; i < Count; i++) yield return Items[i]; }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>
	/// The exported skeleton files are not here, so every SkeletonData is blank: it starts empty and
	/// creates a bone, slot, skin, animation or attachment the first time one is looked up by name.
	/// </summary>
	public class SkeletonData {
		public string Name;
		public ExposedList<BoneData> Bones = new ExposedList<BoneData>();
		public ExposedList<SlotData> Slots = new ExposedList<SlotData>();
		public ExposedList<Skin> Skins = new ExposedList<Skin>();
		public Skin DefaultSkin = new Skin("default");
		public ExposedList<Animation> Animations = new ExposedList<Animation>();
		/// <summary>Duration given to an animation created on lookup.</summary>
		public const float BlankDuration = 1f;

		public BoneData FindBone(string name) {
			if (string.IsNullOrEmpty(name)) return null;
			foreach (BoneData b in Bones) if (b.Name == name) return b;
			BoneData n = new BoneData(Bones.Count, name);
			Bones.Add(n);
			return n;
		}
		public SlotData FindSlot(string name) {
			if (string.IsNullOrEmpty(name)) return null;
			foreach (SlotData s in Slots) if (s.Name == name) return s;
			SlotData n = new SlotData(Slots.Count, name);
			Slots.Add(n);
			return n;
		}
		public int FindSlotIndex(string name) { SlotData s = FindSlot(name); return s == null ? -1 : s.Index; }
		public Skin FindSkin(string name) {
			if (string.IsNullOrEmpty(name)) return null;
			if (name == DefaultSkin.Name) return DefaultSkin;
			foreach (Skin s in Skins) if (s.Name == name) return s;
			Skin n = new Skin(name);
			Skins.Add(n);
			return n;
		}
		public Animation FindAnimation(string name) {
			if (string.IsNullOrEmpty(name)) return null;
			foreach (Animation a in Animations) if (a.Name == name) return a;
			// Spine's FindAnimation gives null for an unknown name and throws on a null one. Here
			// only a null or empty name gives null, so AnimationState.SetAnimation's not-found
			// exception is reached only for such names.
			Animation n = new Animation(name, new ExposedList<Timeline>(), BlankDuration);
			Animations.Add(n);
			return n;
		}
	}

	public class BoneData {
		public int Index;
		public string Name;
		public float X, Y, Rotation;
		public BoneData(int index, string name) { Index = index; Name = name; }
	}

	public class Bone {
		public BoneData Data;
		public Skeleton Skeleton;
		public float X, Y, Rotation;
		// Blank bones have no parent: world and local values are the same.
		public float WorldX { get { return X; } }
		public float WorldY { get { return Y; } }
		public Bone(BoneData data, Skeleton skeleton) { Data = data; Skeleton = skeleton; SetToSetupPose(); }
		public void SetToSetupPose() { X = Data.X; Y = Data.Y; Rotation = Data.Rotation; }
		public override string ToString() { return Data.Name; }
	}

	public class SlotData {
		public int Index;
		public string Name;
		public float R = 1, G = 1, B = 1, A = 1;
		public string AttachmentName;
		public SlotData(int index, string name) { Index = index; Name = name; }
	}

	public class Slot {
		public SlotData Data;
		public Skeleton Skeleton;
		public float R, G, B, A;
		public Attachment Attachment;
		public Slot(SlotData data, Skeleton skeleton) { Data = data; Skeleton = skeleton; SetToSetupPose(); }
		public void SetToSetupPose() {
			R = Data.R; G = Data.G; B = Data.B; A = Data.A;
			Attachment = Data.AttachmentName == null ? null : Skeleton.GetAttachment(Data.Index, Data.AttachmentName);
		}
		public override string ToString() { return Data.Name; }
	}

	public abstract class Attachment {
		public string Name;
		protected Attachment(string name) { Name = name; }
		public override string ToString() { return Name; }
	}

	public class RegionAttachment : Attachment { public RegionAttachment(string name) : base(name) { } }

	public class Skin {
		public struct AttachmentKeyTuple {
			public readonly int slotIndex;
			public readonly string name;
			public AttachmentKeyTuple(int slotIndex, string name) { this.slotIndex = slotIndex; this.name = name; }
		}
		public string Name;
		public Dictionary<AttachmentKeyTuple, Attachment> Attachments = new Dictionary<AttachmentKeyTuple, Attachment>();
		public Skin(string name) { Name = name; }
		public void AddAttachment(int slotIndex, string name, Attachment attachment) { Attachments[new AttachmentKeyTuple(slotIndex, name)] = attachment; }
		public Attachment GetAttachment(int slotIndex, string name) {
			Attachment a;
			Attachments.TryGetValue(new AttachmentKeyTuple(slotIndex, name), out a);
			return a;
		}
		public override string ToString() { return Name; }
	}

	public class Skeleton {
		public SkeletonData Data;
		public ExposedList<Bone> Bones = new ExposedList<Bone>();
		public ExposedList<Slot> Slots = new ExposedList<Slot>();
		public ExposedList<Slot> DrawOrder = new ExposedList<Slot>();
		public Skin Skin;
		public float R = 1, G = 1, B = 1, A = 1;
		public float X, Y;
		public bool FlipX, FlipY;

		public Skeleton(SkeletonData data) { Data = data; sync(); }

		// Brings the bones and slots up to the data's, which grows on lookup.
		void sync() {
			while (Bones.Count < Data.Bones.Count) Bones.Add(new Bone(Data.Bones.Items[Bones.Count], this));
			while (Slots.Count < Data.Slots.Count) {
				Slot s = new Slot(Data.Slots.Items[Slots.Count], this);
				Slots.Add(s);
				DrawOrder.Add(s);
			}
		}

		public Bone FindBone(string name) { BoneData d = Data.FindBone(name); if (d == null) return null; sync(); return Bones.Items[d.Index]; }
		public Slot FindSlot(string name) { SlotData d = Data.FindSlot(name); if (d == null) return null; sync(); return Slots.Items[d.Index]; }
		public int FindSlotIndex(string name) { Slot s = FindSlot(name); return s == null ? -1 : s.Data.Index; }

		public void SetSkin(string name) { SetSkin(Data.FindSkin(name)); }
		/// <summary>
		/// Only the field is set. Spine's SetSkin also switches the slots' current attachments to
		/// the new skin's (or looks up the setup attachments when no skin was set); that is not
		/// done here.
		/// </summary>
		public void SetSkin(Skin skin) { Skin = skin; }

		public Attachment GetAttachment(string slotName, string attachmentName) { return GetAttachment(Data.FindSlotIndex(slotName), attachmentName); }
		/// <summary>Looks in the skin, then the default skin; a blank skeleton creates the attachment there.</summary>
		public Attachment GetAttachment(int slotIndex, string attachmentName) {
			if (slotIndex < 0 || string.IsNullOrEmpty(attachmentName)) return null;
			Attachment a = Skin == null ? null : Skin.GetAttachment(slotIndex, attachmentName);
			if (a == null) a = Data.DefaultSkin.GetAttachment(slotIndex, attachmentName);
			if (a == null) Data.DefaultSkin.AddAttachment(slotIndex, attachmentName, a = new RegionAttachment(attachmentName));
			return a;
		}
		public void SetAttachment(string slotName, string attachmentName) {
			Slot s = FindSlot(slotName);
			if (s == null) throw new Exception("Slot not found: " + slotName);
			// GetAttachment creates an attachment that is missing, so the Spine exception for an
			// attachment that is not found never occurs here.
			s.Attachment = attachmentName == null ? null : GetAttachment(s.Data.Index, attachmentName);
		}

		public void SetToSetupPose() { SetBonesToSetupPose(); SetSlotsToSetupPose(); }
		public void SetBonesToSetupPose() { foreach (Bone b in Bones) b.SetToSetupPose(); }
		public void SetSlotsToSetupPose() {
			DrawOrder.Clear();
			foreach (Slot s in Slots) { DrawOrder.Add(s); s.SetToSetupPose(); }
		}
		/// <summary>
		/// This is empty here, while Spine computes every bone's world transform from its local
		/// values and its parent.
		/// </summary>
		public void UpdateWorldTransform() { }
	}
}
