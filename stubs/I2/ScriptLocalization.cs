// Replacement for I2 Localization's generated ScriptLocalization: each property answers its term ("Category/Name") through LocalizationManager.
namespace I2.Loc {
	public static class ScriptLocalization {
		public static string Get(string Term) { return LocalizationManager.GetTranslation(Term); }

		public static class Combat_Pet {
			public static string AlreadyTammed { get { return LocalizationManager.GetTranslation("Combat/Pet/AlreadyTammed"); } }
			public static string NotPet { get { return LocalizationManager.GetTranslation("Combat/Pet/NotPet"); } }
		}

		public static class Common {
			public static string Level { get { return LocalizationManager.GetTranslation("Common/Level"); } }
			public static string Max { get { return LocalizationManager.GetTranslation("Common/Max"); } }
			public static string PointsShort { get { return LocalizationManager.GetTranslation("Common/PointsShort"); } }
			public static string Seconds { get { return LocalizationManager.GetTranslation("Common/Seconds"); } }
			public static string SecondsShort { get { return LocalizationManager.GetTranslation("Common/SecondsShort"); } }
			public static string Turn { get { return LocalizationManager.GetTranslation("Common/Turn"); } }
			public static string Turns { get { return LocalizationManager.GetTranslation("Common/Turns"); } }
		}

		public static class Interface_PopUp {
			public static string Chapter { get { return LocalizationManager.GetTranslation("Interface/PopUp/Chapter"); } }
		}

		public static class Town_Museum {
			public static string Aquarium { get { return LocalizationManager.GetTranslation("Town/Museum/Aquarium"); } }
			public static string Armory { get { return LocalizationManager.GetTranslation("Town/Museum/Armory"); } }
			public static string Gallery { get { return LocalizationManager.GetTranslation("Town/Museum/Gallery"); } }
			public static string Trophies { get { return LocalizationManager.GetTranslation("Town/Museum/Trophies"); } }
		}

		public static class Town_Tavern {
			public static string CombatLeft { get { return LocalizationManager.GetTranslation("Town/Tavern/CombatLeft"); } }
			public static string RestLeft { get { return LocalizationManager.GetTranslation("Town/Tavern/RestLeft"); } }
		}

		public static class Training {
			public static string MissionsCompleted { get { return LocalizationManager.GetTranslation("Training/MissionsCompleted"); } }
			public static string Stars { get { return LocalizationManager.GetTranslation("Training/Stars"); } }
		}
	}
}
