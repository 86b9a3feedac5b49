// Hero creation, the tutorial, talking to a town NPC and the dialog box (J4, J5, J7, J30), and the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using Hero;
using Host;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests
{
	static class Play
	{
		public static T Get<T>() => ProjectContext.Instance.Container.Resolve<T>();

		/// <summary>Tutorial.Running and Dialog.Running are static: a tutorial left running would hold back every later test's saves.</summary>
		public static void StopTutorial() => Get<Tutorial>().Stop();

		/// <summary>A left click as the player gives it: down for a frame, then up.</summary>
		public static void ClickMouse() { Input.SimulateMouseButton(0, true); GameHost.Frames(); Input.SimulateMouseButton(0, false); GameHost.Frames(); }

		/// <summary>Clicks through the running dialog (first click completes the line, the next moves on) until it closes.</summary>
		public static void ClickThroughDialog() { for (int i = 0; i < 40 && Dialog.Running; i++) { GameHost.Seconds(0.3f); ClickMouse(); } GameHost.Seconds(1f); }

		/// <summary>Terms the localisation asset would hold (it is editor data, not here): numbered lines of one dialog.</summary>
		public static void Terms(string term, params string[] lines)
		{
			var src = new LanguageSourceData();
			src.AddLanguage("English", "en");
			for (int i = 0; i < lines.Length; i++) src.AddTerm(term + "-" + (i + 1)).Languages[0] = lines[i];
			LocalizationManager.AddSource(src);
		}
	}

	public class HeroCreationTests : GameTest
	{
		[Fact]
		public void RandomNameThenProceedStartsTheTutorial()
		{
			Assert.True(GameHost.Boot("HeroCreation"));
			try { Create(); } finally { Play.StopTutorial(); }
		}

		static void Create()
		{
			GameHost.Seconds(0.5f);
			Assert.True(GameHost.Click("ButtonProceed")); // an empty name refuses
			Assert.False(Tutorial.Running);

			GameHost.Click("RandomizeName");
			var input = GameObject.Find("NameInput").GetComponent<InputField>();
			Assert.False(string.IsNullOrEmpty(HeroState.Name));
			Assert.Equal(HeroState.Name.ToUpper(), input.text); // the field shows it in capitals
			input.text = "aria"; input.onEndEdit.Invoke(input.text); // typed, then editing ends
			GameHost.Frames();
			Assert.Equal("aria", HeroState.Name);

			GameHost.Click("ButtonProceed");
			Assert.True(Tutorial.Running);
			Assert.Equal(0, Tutorial.Step);
			GameHost.Seconds(3f); // the sailor's intro follows
			Assert.True(Dialog.Running);
			Assert.Equal("Intro", Play.Get<Dialog>().DialogId);
		}
	}

	public class TutorialTests : GameTest
	{
		[Fact]
		public void IntroLeadsToTheWreckedTownWithoutSaving()
		{
			Play.Terms("DialogNpcTown/Sailor/Intro", "Land ahoy, [playerName]!", "Hold on.", "A reef!", "[shout]Brace!");
			// the HeroCreation scene holds the impact particles the wreck plays
			GameHost.BeforeAwake = s => { if (s == "HeroCreation") new GameObject("ParticlesImpact").AddComponent<ParticleSystem>(); };
			try
			{
				Assert.True(GameHost.Boot("HeroCreation"));
				TorsaRen.SaveSystem.CleanSlot(TorsaRen.SaveSystem.CurrentSlot); // a new game's empty slot
				GameHost.Seconds(0.5f);
				GameHost.Click("RandomizeName");
				GameHost.Click("ButtonProceed");
				GameHost.Seconds(3f);
				Play.ClickThroughDialog(); // the 4th line wrecks the ship, the white fill loads the town
				GameHost.Seconds(5f);
			}
			finally { GameHost.BeforeAwake = null; }
			try
			{
				Assert.Equal("Town", SceneManager.GetActiveScene().name);
				Assert.Equal(2, Tutorial.Step); // the town's load advanced the step
				Assert.True(Tutorial.Running);
				Assert.False(TorsaRen.SaveSystem.SlotExists(TorsaRen.SaveSystem.CurrentSlot)); // the town's autosave is held back
			}
			finally { Play.StopTutorial(); }
		}
	}

	public class NpcDialogTests : GameTest
	{
		[Fact]
		public void BarmanGivesTheFirstQuest()
		{
			Play.Terms("DialogHops/Barman/Chapter1", "[tease]Welcome, [playerName].", "Clear the forest.");
			Town.NpcTown barman = null;
			GameHost.BeforeAwake = s =>
			{
				if (s != "Town") return;
				HeroState.Name = "Aria";
				DialogState.Instance.CheckNewInTown(1, 0f); // one combat won: the barman has the first chapter to tell
				var go = new GameObject("Barman") { IsPlaceholder = true }; // as the scene file holds it
				go.SetActive(false);
				go.transform.SetParent(GameHost.Main[0].transform, false);
				barman = go.AddComponent<Town.NpcTown>();
				typeof(Town.NpcTown).GetField("id", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(barman, NpcTownId.Barman);
				go.SetActive(true);
			};
			try { Assert.True(GameHost.Boot("Town")); } finally { GameHost.BeforeAwake = null; }
			GameHost.Seconds(1f);
			var state = Play.Get<DialogState>();
			Assert.True(state.HasAnyLineToSay(NpcTownId.Barman));
			Assert.True(barman.Alert.gameObject.activeSelf);
			Assert.False(state.HasGivenQuest(1));

			var dialog = Play.Get<Dialog>();
			var lines = new List<int>(); int completed = 0;
			dialog.Write += lines.Add; dialog.Completed += () => completed++;
			Assert.True(GameHost.Click("Barman"));
			Assert.True(Dialog.Running);
			Play.ClickThroughDialog();
			Assert.Equal(new[] { 0, 1 }, lines);
			Assert.Equal(1, completed);
			Assert.True(state.HasGivenQuest(1));
			Assert.False(state.HasAnyLineToSay(NpcTownId.Barman));
			Assert.False(barman.Alert.gameObject.activeSelf);
		}
	}

	public class DialogRulesTests : GameTest
	{
		[Fact]
		public void ParserReplacesEmotionAndNameTags()
		{
			HeroState.Name = "ARIANE";
			var p = DialogParser.ParseLine("[shake]You, [playerName]... [playerNameCut]- [playerName]!");
			Assert.Equal(EmotionId.Shake, p.Emotion);
			Assert.Equal("You, ARIANE... ARIA- ARIANE!", p.Line);
			p = DialogParser.ParseLine("Plain [playerNameStretched]");
			Assert.Equal(EmotionId.Neutral, p.Emotion);
			Assert.Matches("^Plain A+RI+A+NE+$", p.Line); // vowels stretched
		}

		[Fact]
		public void LineQueueKeepsOrderAndSaysEachOnce()
		{
			var state = Project().Resolve<DialogState>();
			state.Queued = state.DefaultQueued; state.Said = state.DefaultSaid;
			state.AddLine(NpcTownId.Barman, "Chapter1");
			state.AddLine(NpcTownId.Barman, "Chat1");
			state.AddLine(NpcTownId.Barman, "Chapter1"); // already queued once: never again
			Assert.True(state.HasAnyLineToSay(NpcTownId.Barman));
			Assert.False(state.HasAnyLineToSay(NpcTownId.Trainer));
			Assert.False(state.HasGivenQuest(1)); // queued, not yet spoken
			Assert.Equal("Chapter1", state.SayLine(NpcTownId.Barman));
			Assert.True(state.HasGivenQuest(1));
			Assert.Equal("Chat1", state.SayLine(NpcTownId.Barman));
			Assert.Equal(string.Empty, state.SayLine(NpcTownId.Barman));
			Assert.False(state.HasAnyLineToSay(NpcTownId.Barman));
			state.AddLine(NpcTownId.Barman, "Chapter1");
			Assert.False(state.HasAnyLineToSay(NpcTownId.Barman));
		}

		[Fact]
		public void NamesComeFromTheGendersListWithoutRepeatingInACycle()
		{
			Project();
			HeroNames.Init();
			var male = Enumerable.Range(0, 50).Select(i => HeroNames.GetName(Gender.Male)).ToList();
			var female = Enumerable.Range(0, 50).Select(i => HeroNames.GetName(Gender.Female)).ToList();
			Assert.Equal(50, male.Distinct().Count());
			Assert.Equal(50, female.Distinct().Count());
			Assert.Contains("Gwendolin", Enumerable.Range(0, 300).Select(i => HeroNames.GetName(Gender.Female)));
			Assert.DoesNotContain("Gwendolin", Enumerable.Range(0, 300).Select(i => HeroNames.GetName(Gender.Male)));
		}
	}
}
