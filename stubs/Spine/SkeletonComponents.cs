// Stand-in for the Spine Unity runtime's components (SkeletonDataAsset, SkeletonAnimation, SkeletonGraphic, followers): they hold a skeleton and step its AnimationState each frame; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity {
	public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);

	public interface ISkeletonAnimation {
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;
		Skeleton Skeleton { get; }
	}

	/// <summary>The exported skeleton is not here: the asset answers with one blank SkeletonData.</summary>
	public class SkeletonDataAsset : ScriptableObject {
		public float defaultMix;
		SkeletonData data;
		AnimationStateData stateData;
		public SkeletonData GetSkeletonData(bool quiet) { return data ?? (data = new SkeletonData { Name = name }); }
		public AnimationStateData GetAnimationStateData() {
			// Only DefaultMix is set here; Spine's real asset also fills in the per-pair mix
			// durations it lists.
			return stateData ?? (stateData = new AnimationStateData(GetSkeletonData(true)) { DefaultMix = defaultMix });
		}
		public void Clear() { data = null; stateData = null; }
	}

	// Shared by SkeletonAnimation and SkeletonGraphic: builds the skeleton and state from the asset
	// (a blank one when the asset is missing) and steps them.
	internal class SkeletonCore {
		public SkeletonDataAsset builtFrom;
		public Skeleton skeleton;
		public AnimationState state;
		public bool Initialize(SkeletonDataAsset asset, bool overwrite) {
			// A changed asset also rebuilds the skeleton here. Spine's Initialize(false) returns
			// early once the component is valid, whatever the asset is.
			if (skeleton != null && !overwrite && builtFrom == asset) return false;
			builtFrom = asset;
			AnimationStateData sd = asset != null ? asset.GetAnimationStateData() : new AnimationStateData(new SkeletonData());
			skeleton = new Skeleton(sd.SkeletonData);
			state = new AnimationState(sd);
			return true;
		}
		public void Update(ISkeletonAnimation owner, float deltaTime, UpdateBonesDelegate local, UpdateBonesDelegate world, UpdateBonesDelegate complete) {
			state.Update(deltaTime);
			// World transforms are never recomputed between these events. Spine calls
			// Skeleton.UpdateWorldTransform after UpdateLocal, and again after UpdateWorld, so
			// bone world positions read in handlers may be stale here.
			state.Apply(skeleton);
			if (local != null) local(owner);
			if (world != null) world(owner);
			if (complete != null) complete(owner);
		}
	}

	[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
	public class SkeletonRenderer : MonoBehaviour {
		public SkeletonDataAsset skeletonDataAsset;
		internal readonly SkeletonCore core = new SkeletonCore();
		readonly Dictionary<Slot, Material> customSlotMaterials = new Dictionary<Slot, Material>();
		public Dictionary<Slot, Material> CustomSlotMaterials { get { return customSlotMaterials; } }
		public Skeleton Skeleton { get { Initialize(false); return core.skeleton; } }
		public virtual void Initialize(bool overwrite) { core.Initialize(skeletonDataAsset, overwrite); }
	}

	public class SkeletonAnimation : SkeletonRenderer, ISkeletonAnimation {
		public float timeScale = 1;
		public event UpdateBonesDelegate UpdateLocal, UpdateWorld, UpdateComplete;
		public AnimationState AnimationState { get { Initialize(false); return core.state; } }

		public static SkeletonAnimation AddToGameObject(GameObject gameObject, SkeletonDataAsset skeletonDataAsset) {
			SkeletonAnimation c = gameObject.AddComponent<SkeletonAnimation>();
			c.skeletonDataAsset = skeletonDataAsset;
			c.Initialize(false);
			return c;
		}

		public virtual void Update() { Update(Time.deltaTime); }
		public virtual void Update(float deltaTime) {
			Initialize(false);
			core.Update(this, deltaTime * timeScale, UpdateLocal, UpdateWorld, UpdateComplete);
		}
	}

	public class SkeletonGraphic : MaskableGraphic, ISkeletonAnimation {
		public SkeletonDataAsset skeletonDataAsset;
		public float timeScale = 1;
		public bool freeze;
		internal readonly SkeletonCore core = new SkeletonCore();
		readonly Mesh lastMesh = new Mesh();
		public event UpdateBonesDelegate UpdateLocal, UpdateWorld, UpdateComplete;
		public Skeleton Skeleton { get { Initialize(false); return core.skeleton; } }
		public AnimationState AnimationState { get { Initialize(false); return core.state; } }

		public static SkeletonGraphic AddSkeletonGraphicComponent(GameObject gameObject, SkeletonDataAsset skeletonDataAsset, Material material = null) {
			SkeletonGraphic c = gameObject.AddComponent<SkeletonGraphic>();
			c.skeletonDataAsset = skeletonDataAsset;
			if (material != null) c.material = material;
			c.Initialize(false);
			return c;
		}

		public void Initialize(bool overwrite) { core.Initialize(skeletonDataAsset, overwrite); }
		/// <summary>Nothing is drawn: the mesh stays empty.</summary>
		public Mesh GetLastMesh() { return lastMesh; }

		public virtual void Update() {
			if (freeze) return;
			Update(Time.deltaTime);
		}
		public virtual void Update(float deltaTime) {
			Initialize(false);
			core.Update(this, deltaTime * timeScale, UpdateLocal, UpdateWorld, UpdateComplete);
		}
	}

	public class BoundingBoxFollower : MonoBehaviour {
		public SkeletonRenderer skeletonRenderer;
		public string slotName;
	}

	public class BoneFollower : MonoBehaviour {
		public SkeletonRenderer skeletonRenderer;
		public string boneName;
		public bool followZPosition = true, followBoneRotation = true;
	}

	public static class SkeletonExtensions {
		public static Vector3 GetWorldPosition(this Bone bone, Transform spineGameObjectTransform, float positionScale = 1) {
			return spineGameObjectTransform.TransformPoint(new Vector3(bone.WorldX * positionScale, bone.WorldY * positionScale));
		}
		public static void SetColor(this Slot slot, Color color) { slot.R = color.r; slot.G = color.g; slot.B = color.b; slot.A = color.a; }
	}
}
