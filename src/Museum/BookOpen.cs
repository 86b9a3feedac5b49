/*
 * Shows an open book panel that flies out of a clicked transform and shrinks back into it on
 * close. Open fills it with one of three contents: the register, with completion bars from
 * MuseumCompletion; a music sheet built from a pet melody; or localized text for the book. The
 * static IsOpen flag is set in Open and cleared in Close and OnDestroy. Awake must run before
 * Open, because it finds the child parts and records the top's origin X, which both Open and Close
 * animate against.
 */
namespace Museum
{
	using System;
	using DG.Tweening;
	using Hero;
	using I2.Loc;
	using Pet;
	using TorsaRen;
	using TorsaRen.UI;
	using UnityEngine;
	using UnityEngine.UI;
	using Zenject;

	public class BookOpen : SGButton
	{
		private const float TopOffset = 150f;

		[SerializeField]
		private SGBlur blur;

		[SerializeField]
		private Image[] lines;

		[SerializeField]
		private GameObject notePrefab;

		[SerializeField]
		private Transform noteContainer;

		[SerializeField]
		private Vector2 pageSizeNormal;

		[SerializeField]
		private Vector2 topSizeNormal;

		[SerializeField]
		private Vector2 pageSizeRegister;

		[SerializeField]
		private Vector2 topSizeRegister;

		/// <summary>
		/// Local X of the top part as laid out in the scene. Open slides the top in from 150 units
		/// left of this value, and Close slides it back there.
		/// </summary>
		private float topOriginX;

		/// <summary>
		/// World position of the transform that triggered Open. The book grows out of this point
		/// and Close tweens back to it.
		/// </summary>
		private Vector3 popFrom;

		private Text contentText;

		private Localize title;

		private RectTransform page;

		private RectTransform top;

		private RectTransform musicSheet;

		private RectTransform register;

		private Bar aquarium;

		private Bar armory;

		private Bar gallery;

		private Bar trophies;

		private PetData petData;

		private MuseumCompletion completion;

		/// <summary>
		/// Static, so it is shared by every instance and readable without a reference.
		/// </summary>
		public static bool IsOpen { get; private set; }

		[Inject]
		private void Init(PetData petData, MuseumCompletion completion)
		{
			this.petData = petData;
			this.completion = completion;
		}

		protected override void Awake()
		{
			base.Awake();
			if (blur)
			{
				blur.gameObject.SetActive(false);
			}
			page = gameObject.GetComponentNamed<RectTransform>("Page", true);
			musicSheet = gameObject.GetComponentNamed<RectTransform>("MusicSheet", true);
			register = gameObject.GetComponentNamed<RectTransform>("Register", true);
			top = gameObject.GetComponentNamed<RectTransform>("Top", true);
			this.topOriginX = top.transform.localPosition.x;
			aquarium = gameObject.GetComponentNamed<Bar>("BarAquarium", true);
			armory = gameObject.GetComponentNamed<Bar>("BarArmory", true);
			gallery = gameObject.GetComponentNamed<Bar>("BarGallery", true);
			trophies = gameObject.GetComponentNamed<Bar>("BarTrophies", true);
			contentText = gameObject.GetComponentNamed<Text>("ContentText", true);
			title = gameObject.GetComponentNamed<Localize>("Title", true);
			ActiveSfx = false;
			// Each bar's prefix is its localized museum section name followed by two spaces.
			aquarium.Prefix = ScriptLocalization.Town_Museum.Aquarium + "  ";
			armory.Prefix = ScriptLocalization.Town_Museum.Armory + "  ";
			gallery.Prefix = ScriptLocalization.Town_Museum.Gallery + "  ";
			trophies.Prefix = ScriptLocalization.Town_Museum.Trophies + "  ";
		}

		public void Close()
		{
			Sfx.Play("BookClose", 1f, null, 0f, null);
			if (blur)
			{
				blur.FadeOut(-1f);
			}
			BookOpen.IsOpen = false;
			base.enabled = false;
			// Kills any open tweens still running on this transform so they cannot fight the
			// closing move and scale.
			DOTween.Kill(base.transform, false);
			base.transform.DOMove(this.popFrom, 0.2f, false);
			// Disable runs only after the 0.2 s shrink completes.
			base.transform.DOScale(0.1f, 0.2f).OnComplete(new TweenCallback(this.Disable));
			this.top.transform.DOLocalMoveX(this.topOriginX - 150f, 0.55f, false).SetEase(UIAnimation.EaseDiscreet);
		}

		private void createMusicSheet(string bookName)
		{
			// The first nine characters of bookName are skipped and the rest must parse as an
			// NpcId. A name shorter than nine characters throws here.
			PetDataStru pet = petData.Get(bookName.Substring(9).ToEnum<NpcId>());
			// Removes the notes from a previously opened sheet before building new ones.
			this.noteContainer.gameObject.Clear();
			Couple range = new Couple(-180f, 180f);
			// Splits range.Distance into Melody.Length − 1 equal gaps, so the first note sits at
			// range.Min (−180) and the last at the far end.
			float spacing = range.Distance / (float)(pet.Melody.Length - 1);
			int index = 0;
			foreach (int note in pet.Melody)
			{
				GameObject noteObject = UnityEngine.Object.Instantiate<GameObject>(this.notePrefab);
				// The label is the input bound to "Skill" plus the note, uppercased; for example,
				// note 3 reads the "Skill3" binding.
				noteObject.GetComponentInChildren<Text>(true).text = SGInput.GetInputName("Skill" + note, true, 0).ToUpper();
				noteObject.transform.SetParent(this.noteContainer);
				noteObject.transform.localScale = Vector2.one;
				// Note values are 1-based: note n takes the height of lines[n − 1], and its X is
				// then overwritten in local space by the spacing.
				noteObject.transform.position = this.lines[note - 1].transform.position;
				noteObject.transform.SetLocalX(range.Min + spacing * (float)index);
				index++;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Clears the static flag so it is not left true if the panel is destroyed while open.
			BookOpen.IsOpen = false;
		}

		public void Open(Transform from, string bookName)
		{
			Sfx.Play("BookOpen", 1f, null, 0f, null);
			if (blur)
			{
				blur.FadeIn(-1f);
			}
			this.popFrom = from.transform.position;
			BookOpen.IsOpen = true;
			this.enabled = true;
			base.Enable();
			// All three content parts are hidden first, then only the one chosen below is shown
			// again.
			contentText.gameObject.SetActive(false);
			register.gameObject.SetActive(false);
			musicSheet.gameObject.SetActive(false);
			// "Register" is the book name that Library and MuseumTopMenu pass to open the
			// completion register.
			bool isRegister = bookName == "Register";
			title.gameObject.SetActive(!isRegister);
			this.page.sizeDelta = ((!isRegister) ? this.pageSizeNormal : this.pageSizeRegister);
			this.top.sizeDelta = ((!isRegister) ? this.topSizeNormal : this.topSizeRegister);
			if (isRegister)
			{
				register.gameObject.SetActive(true);
				aquarium.Set(completion.Aquarium, false);
				gallery.Set(completion.Gallery, false);
				armory.Set(completion.Armory, false);
				trophies.Set(completion.Trophies, false);
			}
			else
			{
				title.SetTerm("Items/Name/Unique/" + bookName);
				// bookName must parse as an ItemId here. Music items get the note sheet, and all
				// other books get their localized text.
				if (ItemHelper.IsMusic(bookName.ToEnum<ItemId>()))
				{
					createMusicSheet(bookName);
					musicSheet.gameObject.SetActive(true);
				}
				else
				{
					contentText.gameObject.SetActive(true);
					// The localized text is run through DialogParser, and only its Line is shown.
					contentText.text = DialogParser.ParseLine(Loc.Get("Items/" + bookName)).Line;
				}
			}
			// The page starts squeezed to 15% width and the top stretched to 5 times its width;
			// both ease back to full size over 0.6 s.
			page.transform.localScale = new Vector3(0.15f, 1f);
			page.transform.DOScale(1f, 0.6f).SetEase(UIAnimation.EaseInDiscreet);
			top.transform.localScale = new Vector3(5f, 1f);
			top.transform.DOScale(1f, 0.6f).SetEase(UIAnimation.EaseInDiscreet);
			top.transform.SetLocalX(this.topOriginX - 150f);
			top.transform.DOLocalMoveX(this.topOriginX, 0.55f, false).SetEase(Ease.InOutBack);
			// Stops leftover tweens before the transform is reset, so the values set below are not
			// overwritten by an older tween.
			DOTween.Kill(base.transform, false);
			base.transform.position = this.popFrom;
			// The book starts at popFrom, at a tenth of its size and rotated by
			// Maths.Angle2D(50f). It then moves to the world origin in 0.4 s while its rotation
			// eases to zero over 0.45 s.
			base.transform.rotation = Maths.Angle2D(50f);
			base.transform.localScale = Vector3.one * 0.1f;
			base.transform.DOScale(1f, 0.4f);
			base.transform.DOMove(Vector3.zero, 0.4f, false).SetEase(UIAnimation.EaseDiscreet);
			base.transform.DORotate(Vector3.zero, 0.45f, RotateMode.Fast).SetEase(Ease.OutCubic);
		}
	}
}
