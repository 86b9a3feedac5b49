/*
 * Wraps one Spine skeleton behind a single component, whether it is drawn through a
 * SkeletonAnimation with a MeshRenderer or through a SkeletonGraphic. Setup goes through
 * SetFromComponent or SetFromResources. Each finds or creates the Spine component and the
 * renderer, then calls setCommon to name the object, apply sorting, create the
 * MaterialPropertyBlock and raise OnSet. Playback runs on track 0: Play keeps the returned
 * TrackEntry, which Progress, GoToRatio, SetTimeScale and the cut rules read, and hooks the event
 * and completion handlers to it. Colour effects use DOTween, tweening the skeleton alpha, per-slot
 * copies of the renderer material (through skelAnim), or the whole-mesh property block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;

namespace TorsaRen {

	public class SGAnimation : SGBehaviour {

        /// <summary>
        /// Read only by MeshBounds.
        /// </summary>
        private MeshFilter meshFilter;

        /// <summary>
        /// Maps an animation name to the progress ratio (0 to 1) that must be passed before
        /// CanBeCut allows interrupting it; created on first AddCutRestriction.
        /// </summary>
        private Dictionary<string, float> cutRestrictions;

		/// <summary>
		/// Maps a Spine event name to the action handleUserEvents runs for it; created on first
		/// AddEventAction.
		/// </summary>
		private Dictionary<string, Action> eventAction;

		/// <summary>
		/// The single child object made by AddBoundingBoxFollower; AddBoneFollower adds its
		/// component to this same child.
		/// </summary>
		private BoundingBoxFollower boundingBoxFollower;

		private MeshRenderer meshRenderer;

		/// <summary>
		/// Created in setCommon only when a MeshRenderer exists; PulseSkeleton tweens its fill
		/// values and fillSkeletonUpdate pushes it to the renderer.
		/// </summary>
		private MaterialPropertyBlock materialBlock;

		private SkeletonAnimation skelAnim;
		
		/// <summary>
		/// Records delegates added to UpdateLocal so OnDestroy can unsubscribe them.
		/// </summary>
		private List<UpdateBonesDelegate> updateFunctions;

		/// <summary>
		/// The single onEnd callback from the latest Play; Play clears it before switching entries.
		/// </summary>
		private Action CompleteCallback;

		/// <summary>
		/// The entry returned by the last Play that switched animation; stays null before that, so
		/// the time and speed helpers do nothing until Play runs.
		/// </summary>
		private TrackEntry trackEntry;

        /// <summary>
        /// Stays -1 until SetFromComponent reads the renderer's order or the setter runs; setCommon
        /// writes it back to the renderer, so SetFromResources alone leaves the sorting order at
        /// -1.
        /// </summary>
        private int sortOrderOrigin = -1;

		public delegate void OnSetHandler();

        public event OnSetHandler OnSet;

        #region properties

		/// <summary>
		/// Prefers the SkeletonAnimation and falls back to the SkeletonGraphic, returning null
		/// before setup; the next three properties pick their source the same way.
		/// </summary>
		public Skeleton Skeleton {
			get {
				if(skelAnim != null)
					return skelAnim.Skeleton;
				else if(SkelGraph != null)
					return SkelGraph.Skeleton;
				else
					return null;
			}
		}

		private Spine.AnimationState AnimationState {
			get {
				if(skelAnim != null)
					return skelAnim.AnimationState;
				else if(SkelGraph != null)
					return SkelGraph.AnimationState;
				else
					return null;
			}
		}

		private Transform Transform {
			get {
				if(skelAnim)
					return skelAnim.transform;
				else if(SkelGraph)
					return SkelGraph.transform;
				else
					return null;
			}
		}

		private ISkeletonAnimation ISkeletonAnimation {
			get {
				if(skelAnim)
					return skelAnim;
				else if(SkelGraph)
					return SkelGraph;
				else
					return null;
			}
		}

		/// <summary>
		/// GetBone logs an error if the skeleton has no bone named "BonePoint".
		/// </summary>
		public Vector3 BonePointPos { get { return GetBonePos("BonePoint", 1); } }

		/// <summary>
		/// Strict comparison: with a 0.6 restriction on "attack", Progress 0.5 or exactly 0.6 gives
		/// false and 0.7 gives true; animations without a restriction can always be cut.
		/// </summary>
		public bool CanBeCut {
			get {
				if(cutRestrictions != null && cutRestrictions.ContainsKey(CurrAnimID)) {
					return Progress > cutRestrictions[CurrAnimID];
				}
				
				return true;
			}
		}

		/// <summary>
		/// Returns an empty string when there is no state, no track, or track 0 is empty.
		/// </summary>
		public string CurrAnimID {
			get {
				if(AnimationState != null && AnimationState.Tracks.Count > 0 && AnimationState.GetCurrent(0) != null) {
					return AnimationState.GetCurrent(0).Animation.Name;
				} else
					return string.Empty;
			}
		}

		public int Direction { get; set; }

		public bool DebugOn { get; set; }

		public string Id { get; private set; }

		/// <summary>
		/// Write-only; sets the crossfade time for animation pairs with no explicit SetMix.
		/// </summary>
		public float DefaultMix { set { AnimationState.Data.DefaultMix = value; } }

		public float CurrDuration { get { return GetAnimation(CurrAnimID).Duration; } }

		/// <summary>
		/// Reads the stored entry's total track time, which Progress wraps with a modulo for
		/// looping entries.
		/// </summary>
		public float CurrTime { get { return trackEntry.TrackTime; } }

		public bool FlipX {
			get { return Skeleton.FlipX; }
			set { Skeleton.FlipX = value; }
		}

		public Bounds MeshBounds { get { return meshFilter.mesh.bounds; } }

		public Spine.Event LastEvent { get; private set; }

		public int SortOrder {
			get { return meshRenderer.sortingOrder; }
			set { meshRenderer.sortingOrder = value; }
		}

        public int SortOrderOrigin {
			get { return sortOrderOrigin; }
			set { sortOrderOrigin = value; }
		}

        /// <summary>
        /// Combining Id with the instance id keeps two objects with the same Id from killing each
        /// other's tweens; slot tweens append the slot name as well.
        /// </summary>
        private string TweenFadeID { get { return "Fade" + Id + gameObject.GetInstanceID(); } }

		private string TweenFillID { get { return "Fill" + Id + gameObject.GetInstanceID(); } }

		private string TweenPulseID { get { return "Pulse" + Id + gameObject.GetInstanceID(); } }

		public SkeletonGraphic SkelGraph { get; private set; }

        #endregion

        #region API

        /// <summary>
        /// Destroys any earlier follower child, then makes a new one named after the slot at the
        /// local origin; the scale is read before SetParent and written back after, so the child
        /// keeps its own unit scale and not one adjusted to the parent.
        /// </summary>
        public void AddBoundingBoxFollower(string slotName) {
			if(boundingBoxFollower != null)
				Destroy(boundingBoxFollower.gameObject);
			
			GameObject bbgo = new GameObject(slotName);
			
			Vector3 scale = bbgo.transform.localScale;
			bbgo.transform.SetParent(transform);
			bbgo.transform.localPosition = Vector2.zero;
			
			bbgo.transform.localScale = scale;
			
			boundingBoxFollower = bbgo.AddComponent<BoundingBoxFollower>();
			boundingBoxFollower.slotName = slotName;
		}

		/// <summary>
		/// Puts a BoneFollower on the bounding-box child so it tracks the bone's position, rotation
		/// and z; it is bound to skelAnim, so it needs the SkeletonAnimation setup.
		/// </summary>
		public void AddBoneFollower(string boneName) {
			if(boundingBoxFollower == null)
				Debug.LogError("You must call AddBoundingBoxFollower before AddBoneFollower");

			BoneFollower bf = boundingBoxFollower.gameObject.AddComponent<BoneFollower>();
			bf.skeletonRenderer = skelAnim;
			bf.boneName = boneName;
			bf.followBoneRotation = true;
			bf.followZPosition = true;
		}

		/// <summary>
		/// A second registration for the same event name is ignored; the first action stays.
		/// </summary>
		public void AddEventAction(string eventId, Action action) {
			if(eventAction == null)
				eventAction = new Dictionary<string, Action>();
			
			if(!eventAction.ContainsKey(eventId))
				eventAction.Add(eventId, action);
		}

		/// <summary>
		/// Subscribes on skelAnim directly and records the delegate for removal in OnDestroy.
		/// </summary>
		public void AddBoneDelegate(UpdateBonesDelegate function) {
			skelAnim.UpdateLocal += function;
			
			if(updateFunctions == null)
				updateFunctions = new List<UpdateBonesDelegate>();
			
			updateFunctions.Add(function);
		}

		/// <summary>
		/// The indexer overwrites an earlier ratio for the same animation.
		/// </summary>
		public void AddCutRestriction(string animId, float timeRatio) {
			if(cutRestrictions == null) {
				cutRestrictions = new Dictionary<string, float>();
			}
			
			cutRestrictions[animId] = timeRatio;
		}

		public void AddMultipleCutRestriction(float timeRatio, params string[] animId) {
			foreach(string id in animId) {
				AddCutRestriction(id, timeRatio);
			}
		}

		/// <summary>
		/// Forces full opacity after the kill, not the alpha the fade started from.
		/// </summary>
		public void CancelFade() {
			DOTween.Kill(TweenFadeID);
			Skeleton.A = 1;
		}

		/// <summary>
		/// Kills every per-slot fill tween, then resets every slot to white at zero intensity.
		/// </summary>
		public void CancelFill() {
			if(Skeleton != null)
				foreach(Slot slot in Skeleton.Slots)
					DOTween.Kill(TweenFillID + slot.Data.Name);
			
			FillAllSlots(Color.white, 0);
		}

		public void CancelPulse() {
			if(Skeleton != null)
				foreach(Slot slot in Skeleton.Slots)
					DOTween.Kill(TweenPulseID + slot.Data.Name);
			
			FillAllSlots(Color.white, 0);
		}

		/// <summary>
		/// Property block changes only show once SetPropertyBlock is called again, so this runs
		/// after FillSlot and on each PulseSkeleton update.
		/// </summary>
		private void fillSkeletonUpdate() {
			meshRenderer.SetPropertyBlock(materialBlock);
		}

		/// <summary>
		/// Passing -1 as from starts at the current alpha: Fade(-1, 0, 0.5f) fades from the current
		/// alpha to transparent over half a second. An earlier fade is not killed here.
		/// </summary>
		public void Fade(float from, float to, float duration = 1, Ease ease = Ease.Unset, TweenCallback onComplete = null, float delay = 0) {
			if(from != -1)
				Skeleton.A = from;
			
			DOTween.To(() => Skeleton.A, (x) => Skeleton.A = x, to, duration).SetEase(ease).SetDelay(delay).OnComplete(onComplete).SetId(TweenFadeID);
		}
        
		/// <summary>
		/// Accepts a Slot or any value whose ToString is a slot name. On first use a slot gets its
		/// own copy of the renderer material. Fill is reset to 0 and any running fill tween for the
		/// slot is killed before tweening up to intensity.
		/// </summary>
		public void FillSmoothSlot<T>(T slotOrSlotName, Color color, float intensity, float duration, Ease ease = Ease.Linear) {
			Slot s = slotOrSlotName is Slot ? slotOrSlotName as Slot : Skeleton.FindSlot(slotOrSlotName.ToString());

			if(s != null) {
				if(skelAnim && !skelAnim.CustomSlotMaterials.ContainsKey(s))
					skelAnim.CustomSlotMaterials[s] = new Material(meshRenderer.material);
				
				Material mat = skelAnim.CustomSlotMaterials[s];
				
				mat.SetFloat("_FillPhase", 0);
				mat.SetColor("_FillColor", color);
				
				string tweenId = TweenFillID + s.Data.Name;
				DOTween.Kill(tweenId);

				DOTween.To(() => mat.GetFloat("_FillPhase"), (x) => mat.SetFloat("_FillPhase", x), intensity, duration).SetEase(ease)
					   .SetId(tweenId);
			}
		}

		/// <summary>
		/// Names with no matching slot are skipped by FillSmoothSlot's null check.
		/// </summary>
		public void FillSmoothManySlots(Color color, float intensity, float duration, Ease ease = Ease.Linear, params string[] slots) {
			if(skelAnim != null && skelAnim.Skeleton != null) {
				foreach(string s in slots) {
					FillSmoothSlot(s, color, intensity, duration, ease);
				}
			}
		}
        
		public void FillSmoothAllSlots(Color color, float intensity, float duration, Ease ease = Ease.Linear) {
			if(Skeleton != null) {
				foreach(Slot s in skelAnim.Skeleton.Slots) {
					FillSmoothSlot(s, color, intensity, duration, ease);
				}
			}
		}

		/// <summary>
		/// Exclusion is an exact, case-sensitive match on each slot's data name.
		/// </summary>
		public void FillSmoothSlotsExcept(Color color, float intensity, float duration, Ease ease = Ease.Linear, params string[] excludedSlots) {
			if(skelAnim != null && skelAnim.Skeleton != null) {
				foreach(Slot s in skelAnim.Skeleton.Slots) {
					bool isExcluded = false;
					
					foreach(string e in excludedSlots) {
						if(s.Data.Name == e) {
							isExcluded = true;
						}
					}
					if(isExcluded)
						continue;
					
					FillSmoothSlot(s, color, intensity, duration, ease);
				}
			}
		}

		/// <summary>
		/// Instant version of FillSmoothAllSlots; CancelFill and CancelPulse use it with intensity
		/// 0 to clear fills.
		/// </summary>
		public void FillAllSlots(Color color, float intensity) {
			if(skelAnim != null && skelAnim.Skeleton != null) {
				foreach(Slot s in skelAnim.Skeleton.Slots) {
					FillSlot(s, color, intensity);
				}
			}
		}

		/// <summary>
		/// Non-string, non-Slot values are turned into a name with Str. Values are set at once and
		/// then the property block is pushed.
		/// </summary>
		public void FillSlot<T>(T pSlot, Color color, float intensity) {
			Slot s;
			
			if(pSlot is Slot)
				s = pSlot as Slot;
			else {
				string slotName = pSlot is string ? pSlot as string : pSlot.Str();
				s = skelAnim.Skeleton.FindSlot(slotName);
			}

			if(s != null) {
				if(!skelAnim.CustomSlotMaterials.ContainsKey(s))
					skelAnim.CustomSlotMaterials[s] = new Material(meshRenderer.material);
				
				skelAnim.CustomSlotMaterials[s].SetFloat("_FillPhase", intensity);
				skelAnim.CustomSlotMaterials[s].SetColor("_FillColor", color);
				
				fillSkeletonUpdate();
			}
		}

		public void PulseAllSlot(Color color, float intensity, float duration, Ease ease = Ease.Unset) {
			if(skelAnim != null && skelAnim.Skeleton != null) {
				foreach(Slot s in skelAnim.Skeleton.Slots) {
					PulseSlot(s, color, intensity, duration, ease);
				}
			}
		}

		/// <summary>
		/// pMaterial is used only for slots that do not yet have their own material.
		/// </summary>
		public void PulseManySlots<T>(Color pColor, float pIntensity, float duration, Ease pEase, Material pMaterial, params T[] pSlots) {
			for(int i = 0; i < pSlots.Length; i++) {
				PulseSlot(pSlots[i], pColor, pIntensity, duration, pEase, pMaterial);
			}
		}

		/// <summary>
		/// From() makes the tween start at pIntensity and run back to the 0 set just before, so the
		/// whole mesh flashes and fades out. No id is set, so CancelPulse does not stop it.
		/// </summary>
		public void PulseSkeleton(Color pColor, float pIntensity, float duration, float pDelay = 0) {
			materialBlock.SetFloat("_FillPhase", 0);
			materialBlock.SetColor("_FillColor", pColor);
			
			DOTween.To(() => materialBlock.GetFloat("_FillPhase"), (x) => materialBlock.SetFloat("_FillPhase", x), pIntensity, duration)
				   .From()
				   .OnUpdate(fillSkeletonUpdate)
				   .SetDelay(pDelay);
		}

		/// <summary>
		/// Same flash pattern per slot: intensity 0.8 over 0.3 s jumps to 0.8 and eases back to 0.
		/// Any running pulse on that slot is killed first so pulses do not stack.
		/// </summary>
		public void PulseSlot<T>(T pSlot, Color pColor, float pIntensity, float duration, Ease pEase = Ease.Unset, Material pMaterial = null) {
			Slot s;

            if(pSlot is Slot)
                s = pSlot as Slot;
            else {
                string slotName = pSlot is string ? pSlot as string : pSlot.Str();
                s = skelAnim.Skeleton.FindSlot(slotName);
            }

			if(s != null) {
				if(!skelAnim.CustomSlotMaterials.ContainsKey(s)) {
                    if(pMaterial == null)
 					    pMaterial = meshRenderer.material;

					skelAnim.CustomSlotMaterials[s] = new Material(pMaterial);
				}
				
				Material mat = skelAnim.CustomSlotMaterials[s];
				
				mat.SetFloat("_FillPhase", 0);
				mat.SetColor("_FillColor", pColor);
				
				string tweenId = TweenPulseID + s.Data.Name;
				DOTween.Kill(tweenId);
				
				DOTween.To(() => mat.GetFloat("_FillPhase"), (x) => mat.SetFloat("_FillPhase", x), pIntensity, duration)
					   .From()
					   .SetEase(pEase)
					   .SetId(tweenId);
			}
		}

		/// <summary>
		/// Logs the missing name together with Id and returns null.
		/// </summary>
		private Slot findSlotSafe(string pName) {
			Slot s = Skeleton.FindSlot(pName);
			
			if(s != null)
				return s;
			
			Debug.LogError("No slot named " + pName + " was found in " + Id);
			return null;
		}

		public float GetAlphaSlot(string pSlotsID) {
			return findSlotSafe(pSlotsID).A;
		}

		public Spine.Animation GetAnimation(string id) {
			return Skeleton.Data.FindAnimation(id);
		}

		public Attachment GetAttachement(string slot, string attachment) {
			return Skeleton.GetAttachment(slot, attachment);
		}

		public Bone GetBone(string pName) {
			Bone b = Skeleton.FindBone(pName);
			
			if(b == null)
				Debug.LogError("No Bone named " + pName + " was found in " + Id);
			
			return b;
		}

		/// <summary>
		/// Converts the bone to world space through the active component's transform, scaled by
		/// positionScale.
		/// </summary>
		public Vector3 GetBonePos(string bone, float positionScale = 1) {
			return SkeletonExtensions.GetWorldPosition(GetBone(bone), Transform, positionScale);
		}

		public string GetCurrent(int pTrackIndex = 0) {
			return AnimationState.GetCurrent(pTrackIndex).Animation.Name;
		}

		/// <summary>
		/// Counts attachment keys for the slot's index in the active skin, plus the default skin
		/// when a different skin is active: 2 in the skin and 3 in the default gives 5. With no
		/// active skin, the default skin is counted once.
		/// </summary>
		public int GetNbAttachment(string slot) {
			int nb = 0;
			
			Skin skin = Skeleton.Skin ?? Skeleton.Data.DefaultSkin;
			
			int slotIndex = Skeleton.FindSlotIndex(slot);
			
			foreach(Skin.AttachmentKeyTuple skey in skin.Attachments.Keys) {
				if(skey.slotIndex == slotIndex)
					nb++;
			}
			
			if(skin != Skeleton.Data.DefaultSkin) {
				foreach(Skin.AttachmentKeyTuple skey in Skeleton.Data.DefaultSkin.Attachments.Keys) {
					if(skey.slotIndex == slotIndex)
						nb++;
				}
			}
			
			
			return nb;
		}

		public string TryId(string id, string idDefault) {
			return HasAnim(id) ? id : idDefault;
		}

		/// <summary>
		/// A ratio of 0.5 on a 2 s animation sets track time to 1 s. TimeScale is always set to 0
		/// or 1, which replaces any speed passed to Play.
		/// </summary>
		public void GoToRatio(float ratio, bool andStop = false) {
			if(trackEntry != null) {
				trackEntry.TrackTime = ratio * GetAnimation(CurrAnimID).Duration;
				trackEntry.TimeScale = (andStop) ? 0 : 1;
			}
		}

		public void GoToTime(float time, bool andStop = false) {
			if(trackEntry != null) {
				trackEntry.TrackTime = time;
				trackEntry.TimeScale = (andStop) ? 0 : 1;
            }
        }

		/// <summary>
		/// Jumps to a random time in the current animation, keeping it playing at scale 1.
		/// </summary>
		public void GoToTimeRandom() {
			if(GetAnimation(CurrAnimID) != null)
				GoToTime(UnityEngine.Random.Range(0f, GetAnimation(CurrAnimID).Duration));
		}

		/// <summary>
		/// Records every event as LastEvent, even those with no registered action.
		/// </summary>
		protected void handleUserEvents(TrackEntry trackEntry, Spine.Event e) {
			LastEvent = e;
			if(eventAction != null && eventAction.ContainsKey(e.Data.Name))
				eventAction[e.Data.Name]();
		}

		/// <summary>
		/// Complete can fire once per loop on looping entries; the callback runs on the first one
		/// and then unsubscribes.
		/// </summary>
		private void handleComplete(TrackEntry track) {
			if(CompleteCallback != null) {
				CompleteCallback();
				track.Complete -= handleComplete;
			}
		}

		public bool HasAnim(string id) {
			return Skeleton != null && Skeleton.Data.FindAnimation(id) != null;
		}

		public bool HasAttachment(string slot, string attachment) {
			return (GetAttachement(slot, attachment) != null);
		}

		public bool HasSlot(string slot) {
			return (Skeleton != null) && (Skeleton.FindSlot(slot) != null);
		}

		/// <summary>
		/// -1 means no progress check; otherwise the threshold uses &gt;=, unlike CanBeCut's strict
		/// &gt;.
		/// </summary>
		public bool IsPlaying(string animId, float andHasReached = -1) {
			if(andHasReached == -1)
				return CurrAnimID == animId;
			else
				return CurrAnimID == animId && Progress >= andHasReached;
		}

		/// <summary>
		/// Prefix match on the current name; an empty prefix matches any name, including the empty
		/// one.
		/// </summary>
		public bool IsPlayingType(string pAnimId) {
			return CurrAnimID.StartsWith(pAnimId);
		}
        
        /// <summary>
        /// Removes the handlers from the AnimationState and takes the recorded bone delegates off
        /// whichever component is active.
        /// </summary>
        protected override void OnDestroy()
        {
            if (AnimationState != null)
            {
                if (AnimationState != null)
                {
                    AnimationState.Event -= handleUserEvents;
                    AnimationState.Complete -= handleComplete;
                }

                if (updateFunctions != null)
                {
                    foreach (var up in updateFunctions)
                        ISkeletonAnimation.UpdateLocal -= up;
                    updateFunctions.Clear();
                }
            }
        }

		public void Pause() {
			SetTimeScale(0);
		}

		/// <summary>
		/// Does nothing when the same animation already plays, unless forceRepeat, so it can be
		/// called every frame. The old entry's handlers are detached before SetAnimation. Speed and
		/// start progress are applied after, because they act on the new entry: startAtProgress
		/// 0.25 on a 4 s animation starts at 1 s.
		/// </summary>
		public SGAnimation Play(string id, bool loop = false, Action onEnd = null, float timeScale = 1, bool forceRepeat = false, float startAtProgress = 0) {
			if(AnimationState != null) {
				if(CurrAnimID != id || forceRepeat) {
					if(trackEntry != null) {
						trackEntry.Event -= handleUserEvents;
						trackEntry.Complete -= handleComplete;
						CompleteCallback = null;
					}
					
					trackEntry = AnimationState.SetAnimation(0, id, loop);
					
					SetTimeScale(timeScale);
					
					if(startAtProgress != 0)
						GoToRatio(startAtProgress);
					
					trackEntry.Event += handleUserEvents;

					if(onEnd != null) {
						CompleteCallback = onEnd;
						trackEntry.Complete += handleComplete;
					}
					
					if(DebugOn)
						Debug.Log("Play " + id + " at " + trackEntry.TimeScale);
				}
			}

			return this;
		}

        /// <summary>
        /// Reads track 0's current entry, so queued animations count once they start. For loops the
        /// time wraps: 5 s into a 2 s loop gives (5 % 2) / 2 = 0.5.
        /// </summary>
        public float Progress {
			get {
				if(trackEntry != null && AnimationState != null) {
					float d = GetAnimation(CurrAnimID).Duration;

					TrackEntry te = AnimationState.GetCurrent(0);

					if(te != null && te.Loop)
						return (te.TrackTime % d) / d;
					else
						return te.TrackTime / d;
					
				} else
					return 0;
			}
		}

		/// <summary>
		/// The queued entry is not stored, so no event or completion handlers are attached to it.
		/// </summary>
		public SGAnimation Queue(string id, bool loop = true) {
			AnimationState.AddAnimation(0, id, loop, 0);
			return this;
		}

		public void RemoveBoneDelegate(UpdateBonesDelegate pFunction) {
			ISkeletonAnimation.UpdateLocal -= pFunction;
			
			if(updateFunctions != null)
				updateFunctions.Remove(pFunction);
		}

		public void ResetPose() {
			Skeleton.SetToSetupPose();
		}
		
		public void Resume() {
			SetTimeScale(1);
		}

		/// <summary>
		/// An empty id falls back to the GameObject name. The renderer's current sorting order is
		/// copied into sortOrderOrigin so setCommon keeps it.
		/// </summary>
		public void SetFromComponent(string id = "", string layerName = "", GameObject go = null, Transform parent = null) {
			id = (id == string.Empty) ? gameObject.name : id;
			go = (go == null) ? gameObject : go;
			
			SkelGraph = go.GetComponent<SkeletonGraphic>();
			skelAnim = go.GetComponent<SkeletonAnimation>();
			meshRenderer = go.GetComponent<MeshRenderer>();
            meshFilter = go.GetComponent<MeshFilter>();

			if(meshRenderer) {
				sortOrderOrigin = meshRenderer.sortingOrder;
			}

			setCommon(id, layerName, parent);
		}

		/// <summary>
		/// Reuses an existing Spine component, reinitialising it with the loaded asset, or adds a
		/// new one. A missing asset is logged and setup continues.
		/// </summary>
		public void SetFromResources(string id, string layerName, string skeletonDataAssetPath, Transform parent = null, bool skeletonGraphic = false) {
			SkeletonDataAsset skelData = Resources.Load<SkeletonDataAsset>(skeletonDataAssetPath);
			
			if(skelData == null)
				Debug.LogError("skeletonDataAsset is null for " + id + " at " + skeletonDataAssetPath);
			
			SkelGraph = GetComponent<SkeletonGraphic>();
			skelAnim = GetComponent<SkeletonAnimation>();
			
			if(skeletonGraphic) {
				if(SkelGraph == null)
					SkelGraph = SkeletonGraphic.AddSkeletonGraphicComponent(gameObject, skelData);
				else {
					SkelGraph.skeletonDataAsset = skelData;
					SkelGraph.Initialize(true);
				}
			} else {
				if(skelAnim == null)
					skelAnim = SkeletonAnimation.AddToGameObject(gameObject, skelData);
				else {
					skelAnim.skeletonDataAsset = skelData;
					skelAnim.Initialize(true);
				}
			}
			
			meshRenderer = GetComponent<MeshRenderer>();
            meshFilter = GetComponent<MeshFilter>();

			setCommon(id, layerName, parent);
		}

		/// <summary>
		/// An empty layerName keeps the renderer's current sorting layer. OnSet fires last, after
		/// Id, sorting and the property block are in place.
		/// </summary>
		private void setCommon(string id, string layerName, Transform parent) {
			Id = id;
			gameObject.name = Id;
			
			Display.Set(parent);

			if(meshRenderer) {
				meshRenderer.sortingOrder = sortOrderOrigin;
				if(layerName != string.Empty)
					meshRenderer.sortingLayerName = layerName;
				
				materialBlock = new MaterialPropertyBlock();
				meshRenderer.SetPropertyBlock(materialBlock);
			}

			if(OnSet != null)
				OnSet();
		}

		/// <summary>
		/// Acts on skelAnim, so only the SkeletonAnimation setup is affected.
		/// </summary>
		public void SetAlpha(float value) {
			skelAnim.Skeleton.A = value;
		}

		public void SetAlphaSlots(float value, params string[] slotId) {
			foreach(string s in slotId) {
				Slot sl = findSlotSafe(s);
				sl.A = value;
			}
		}

		public void SetAttachement(string slot, string attachment) {
			if(Skeleton != null)
				Skeleton.SetAttachment(slot, attachment);
		}

		/// <summary>
		/// Returns whether the attachment existed and was applied.
		/// </summary>
		public bool SetAttachementSafe(string slot, string attachment) {
			if(HasAttachment(slot, attachment)) {
				skelAnim.Skeleton.SetAttachment(slot, attachment);
				return true;
			}
			
			return false;
		}

		public void SetSlotColor(string slotName, Color color) {
			var slot = findSlotSafe(slotName);
			slot.SetColor(color);
		}

		public void SetAllSlotsColor(Color pColor) {
			foreach(Slot s in skelAnim.Skeleton.Slots) {
				s.SetColor(pColor);
			}
		}

		/// <summary>
		/// Does nothing before the first Play. Pause and Resume go through it, so Resume restores
		/// 1, not the earlier speed.
		/// </summary>
		public void SetTimeScale(float value) {
			if(trackEntry != null)
				trackEntry.TimeScale = value;
		}

		/// <summary>
		/// Skips self-mixes and unknown names. durationBack -1 means no reverse mix: SetMix(0.2f,
		/// "idle", "run", 0.1f) sets idle→run 0.2 and run→idle 0.1, and the recursive call stops
		/// there because its own durationBack is -1.
		/// </summary>
		public void SetMix(float duration, string from, string to, float durationBack = -1) {
            Spine.Animation animFrom = GetAnimation(from);
            Spine.Animation animTo = GetAnimation(to);

			if(from != to && animFrom != null && animTo != null) {
				AnimationState.Data.SetMix(animFrom, animTo, duration);
				
				if(durationBack != -1)
					SetMix(durationBack, to, from);
			}
		}

		/// <summary>
		/// Mixes every animation into `to`; the to→to pair is skipped by SetMix.
		/// </summary>
		public void SetMixAllTo(float duration, string to, float durationBack = -1) {
			foreach(Spine.Animation anim in Skeleton.Data.Animations) {
				SetMix(duration, anim.Name, to, durationBack);
			}
		}

		public void SetMixAllToMany(float duration, string[] to, float durationBack = -1) {
			for(int i = 0; i < to.Length; i++) {
				SetMixAllTo(duration, to[i], durationBack);
			}
		}

		/// <summary>
		/// Covers every ordered pair, so 3 names give 6 mixes; pairs of a name with itself are
		/// skipped.
		/// </summary>
		public void SetMixGroup(float duration, params string[] pGroup) {
			for(int i = 0; i < pGroup.Length; i++) {
				for(int j = 0; j < pGroup.Length; j++) {
					SetMix(duration, pGroup[i], pGroup[j]);
				}
			}
		}

		public void SetMixManyToMany(float duration, string[] from, string[] to, float durationBack = -1) {
			for(int i = 0; i < from.Length; i++) {
				SetMixOneToMany(duration, from[i], to, durationBack);
			}
		}

		public void SetMixOneToMany(float duration, string from, string[] to, float durationBack = -1) {
			for(int i = 0; i < to.Length; i++) {
				SetMix(duration, from, to[i], durationBack);
			}
		}

		public override string ToString() {
			string slots = skelAnim != null ? skelAnim.Skeleton.Slots.display("Slots") + "]" : string.Empty;

			return "[SGAnimation:playing=" + (CurrAnimID == string.Empty ? "<none>" : CurrAnimID) + ", " + slots;
		}

		public void DebugLogSlots() {
			skelAnim.Skeleton.Slots.log("SLOTS");
		}

        #endregion
	}
}
