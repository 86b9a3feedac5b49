using DG.Tweening;
using TorsaRen;
using TorsaRen.UI;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Pet
{
	public class PetDisplayer : SGUIElement
	{
		public NpcId Id { get; set; }
		public SGButton Button { get; set; }
		public SGAnimation Anim { get; set; }
		public AlertIcon Alert { get; set; }
		public Vector2 Size { get { return skelGraph.GetLastMesh().bounds.size; } }

		private SkeletonGraphic skelGraph;
		private Image clickable;

		protected override void Awake()
		{
			base.Awake();
			enabled = false;
			skelGraph = GetComponent<SkeletonGraphic>();
			Button = GetComponent<SGButton>();
			clickable = gameObject.GetComponentNamed<Image>("Clickable", true);
			Alert = Instantiate(Resources.Load<AlertIcon>("UI/AlertIcon"));
			Alert.SetIcon(AlertId.Pet, 0, 100f);
			Button.Interactable = UISettings.UIClearAndUnpaused;
		}

		private void idle()
		{
			Anim.Play("idleFight", true, null, 1f, true);
		}

		public void Release()
		{
			Button.enabled = false;
			Anim.SkelGraph.DOFade(0, 1).OnComplete(() => { Destroy(gameObject); });
		}

		public void Set(NpcId id)
		{
			Id = id;
			name = Id.Str();

			Anim = GetComponent<SGAnimation>();

			skelGraph.skeletonDataAsset = Resources.Load<SkeletonDataAsset>(ResourcePath.GetSkeleton(id.Str().ToEnum<NpcId>()));
			skelGraph.Initialize(true);

			Anim.SetFromComponent("Enemy", "", skelGraph.gameObject, skelGraph.transform);
			idle();
			Anim.SetAlphaSlots(SpineSlots.ShadowColor.a, "Shadow");

			if(NpcSkinData.IsSkinnable(id))
			{
				NpcSkinData.Get(id).Apply(Anim);
			}

			Alert.Anim = Anim;
			enabled = true;
		}

		private void Update()
		{
			if(clickable.rectTransform.sizeDelta.x <= 1)
			{
				Vector2 size = Size;
				clickable.rectTransform.sizeDelta = size;
				clickable.rectTransform.SetLocalY(size.y / 2 - 50);
			}
		}
	}
}
