/*
 * Hands out hero names from two fixed pools, one male and one female, each read in order by its
 * own static cursor that wraps back to the start. Init resets both cursors and calls Randomize on
 * both pools. When debugging is on, Init also logs whatever GetDoublon reports for each list.
 * GetName picks a pool from the gender and advances only that pool's cursor, so the two sequences
 * run independently. All of this is static state shared by every caller.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TorsaRen;

namespace Hero
{
	public static class HeroNames
	{
		/// <summary>
		/// Next position to read in each pool; both start at 0, and only GetName and Init change
		/// them.
		/// </summary>
		private static int indexFemale;
		private static int indexMale;
		
		public const int MaxNameLength = 15;
		
		/// <summary>
		/// Female pool. Blank lines only group entries and have no effect. After Init, the read
		/// order comes from Randomize; before any Init call, GetName reads the entries in the order
		/// written here.
		/// </summary>
		private static List<string> female = new List<string> {
			"Gwendolin",
			"Eloise",
			"Michelle",
			"Nova",
			"Lara",
			"Lana",
			"Djin",
			"Jasmine",
			"Ash",
			"Kat",
			
			"Verity",
			"Sakura",
			"Agatha",
			"Althea",
			"Morgiana",
			
			"Lydia",
			"Georgia",
			"Lockhart",
			"Alexandra",
			"Darienne",
			
			"Arianne",
			"Adrianne",
			"Yen",
			"Efikaz",
			"Yünao",
			
			"Ophelia",
			"Georgette",
			"Martine",
			"Micah",
			"Sylvia",
			
			"Cunegonde",
			"Dominique",
			"Anemone",
			"Pristine",
			"Anabelle",
			
			"Anne",
			"Alice",
			"Aurelie",
			"Beatrice",
			"Berenice",
			
			"Telvani",
			"Robin",
			"Kass",
			"Caroline",
			"Catherine",
			
			"Dorothy",
			"Elody",
			"Emiliy",
			"Erika",
			"Erina",
			
			"Isabelle",
			"Jeannette",
			"Joyce",
			"Kimiko",
			"Laure",
			
			"Marie",
			"Madoka",
			"Lenine",
			"Patricia",
			"Sharon",
			
			"Sheryl",
			"Virginie",
			"Zii",
			"Kelli",
			"Risenki",
			
			"Karmen",
			"Sasha",
			"Gloria",
			"Tequila",
			"Willow",
			
			"Sarah",
			"Sara",
			"Krystal",
			"Yuki",
			"Marla",
			
			"Bertha",
			"Bea",
			"Rogerina",
			"Brynhildr",
			"Hyppolita",
			
			"Lili",
			"Otrera",
			"Antiope",
			"Judit",
			"Yselia",
			
			"Helïa",
			"Ceyris",
			"Ailezy",
			"Torïa",
			"Missan",
			
			"Yahli",
			"Hildegarde",
			"Ida",
			"Tomoe",
			"Rosa",
			
			"Channie",
			"Guertrude",
			"Dora",
			"May",
			"June",
			
			"April",
			"Noemie",
			"Jordan",
			"Persephone",
			"Aria",
			
			"Catharine",
			"Hildegard",
			"Wihelmina",
			"Zaza",
			"Akshaya",
			
			"Devi",
			"Lepida",
			"Meera",
			"Rajani",
			"Luna",
			
			"Buela",
			"Zab",
			"Shell",
			"Kara",
			"Lou",
			
			"Dana",
			"Burrita",
			"Nancy",
			"Wumane",
			"Art",
			
			"Uma",
			"Attilla",
			"Naga",
			"Zaldee",
			"Kik",
			
			"Tag",
			"Beff",
			"Jenn",
			"Grazelle",
			"Oomph",
			
			"Tuff",
			"Redd",
			"Kwahn",
			"Phi",
			"Beta",
			
			"Kappa",
			"Psendra",
			"Ippah",
			"Kankle",
			"Chirply",
			
			"Deborah",
			"Jezabelle",
			"Wan",
			"Amelle",
			"Baba",
			
			"Nojay",
			"Rebecca",
			"Vady",
			"Trissiny",
			"Vadrieny",
			
			"Tellwyrn",
			"River",
			"Miranda",
			"Tara",
			"Sarak'onor",
			
			"Marilene",
			"Hel",
			"Gylfie",
			"Primrose",
			"Pellimore",
			
			"Pelli",
			"Otulissa",
			"Ruby",
			"Eglantine",
			"Octavia",
			
			"Blythe",
			"Hortense",
			"Sylana",
			"Emerilla",
			"Sonya",
			
			"Sonja",
			"Chloe",
			"Felpopa",
			"Pamonha",
			"Lavallee",
			
			"Sash", 
			"Cassandra", 
			"Cyndi", 
			"Rachel"
			
		};
		/// <summary>
		/// Male pool, read the same way. Entries may contain spaces, apostrophes or accented
		/// letters and are returned exactly as written. A few entries also appear in the female
		/// pool, and the check in Init looks within each list on its own.
		/// </summary>
		private static List<string> male = new List<string>
		{
			"Shuren", 
			"Seifer", 
			"Ash", 
			"Knil", 
			"Adlez",
			"Anope", 
			"Cyril", 
			"Bayard", 
			"Nero", 
			"Baron",
			"Cid", 
			"Thorneval", 
			"Jacob", 
			"Flint", 
			"Jack",
			"Argl", 
			"Zeish", 
			"Daemon",
			"Eleth", 
			"Kuhogan", 
			"Kharagan", 
			"Eldanhor", 
			"Ciceron",
			"Khall",
			"Shenk",
			"Caius",
			"Beowl",
			"Edwin",
			"Zhyr",
			"Bomdur", 
			"Glen",
			"Gardakan",
			"Ishen",
			"Iko", 
			"Ynos", 
			"Tark", 
			"Meneleth",
			"Ulaf",
			"Randomneim",
			"Tyr",
			"Lobos",
			"Iriko",
			"Talhem",
			"Cottonmouth",
			"Salim",
			
			"Gandor",
			"Glendol", 
			"Daryion", 
			"Dimiru", 
			
			"Hesteban",
			
			"Wolf", 
			"Eagle",
			
			"Bordal",
			"Ciderus",
			
			"Albu",
			"Kaltar",
			"Lautrec",
			
			"Cohnan Rutherfort",
			"Baldur",
			"Vlad",
			"Gauvin",
			"Percedal",
			
			"Sir Bingu",
			"Saddler",
			
			"Cradzul",
			"Arthorias",
			"Syrius",
			"Bane",
			
			"Bowmen",
			"Orval",
			"Kryss",
			
			"Soyobachi",
			"Bercemorh",
			"Grahan",
			"Aedras",
			"Neosis",
			"Tharn",
			
			"Ivalen",
			
			"Khaldor",
			
			"Mordred",
			"Rumplesoftskin",
			
			"Geoffrey",
			
			"Cronerosyne",
			
			"Drahenn",
			
			"Bob",
			
			"Thorgan",
			
			"Jester",
			"Haang",
			"Unag",
			
			"Rwandrall",
			"Judas",
			"Aristote",
			
			"Aramoth",
			"Angorn",
			"Teor",
			"Dalgar",
			
			"Igor",
			"Gareth",
			
			"Belizere",
			"Belial",
			"The Amnesic",
			
			"Meleagan",
			"Astoras",
			"Paz",
			
			"Tibalt",
			"Mercutio",
			"Behrtio",
			
			"Aegeard",
			
			"Edward",
			"Amadeus",
			"Felix",
			"Weasel",
			"Oswald",
			"Oskar",
			
			"Morthil",
			"Mortis",
			"Darcassan",
			"Feyrith",
			
			"Drannor",
			
			"Hagwin",
			"Folred",
			"Barenwin",
			
			"Gualter",
			
			"Taha",
			
			"Geralt",
			"Getno",
			
			"Engerrand",
			
			"Goscelin",
			
			"Hanekin",

			"Owun",
			"Gylaw",
			
			"Wilfried",
			
			"Bartram",
			"Berengart",
			
			"Phineas",
			
			"Sunburn",
			"Thereos",
			
			"Djin",
			"Severin",
			"Kuku",
			"Jean-Michel",
			
			"Bjorn",
			
			"Axel",
			
			"Gerard",
			
			"Achilles",
			
			"Dirk",
			"Dahg",
			"Coryn",
			
			"Gwyndor",
			
			"Theo",
			"Dumpy",
			
			"McDuncan",
			
			"Colin",
			"Andrew",
			"Peyton",
			"Denver",
			"Ethan",
			
			
			"Noah",
			"Alex",
			"Spikeadin",
			"Raskanof",
			"Arman",
			"Arjuna",
			"Brahma",
			"Krishna",
			"Narayan",
			"Panji",
			"Wisnu",
			"Brad",
			"Emem",
			"Buddy",
			"Frank",
			"Leon",
			"James",
			"Coriander",
			"Allen",
			"Roddy",
			"Gawain",
			"The Steve",
			
			"Macedonius",
			"Zarius",
			"Aleoc",
			"Niocol",
			"Jarif",
			"Xerium",
			"Periosus",
			"Emnecus",
			"Kiorn",
			"Gormnes",
			"Fagi",
			"Boreus",
			"Qeulio",
			"Omnosius",
			"Tiron",
			"Vembros",
			"Sokius",
			"Cassius",
			"Cato",
			"Crispus",
			
			"Tim",
			"Adrian",
			"Bradley",
			"Davis",
			
			"Finn",
			"Klaus",
			"Quinn",
			"Santino",
			"Angel",
			
			"Jeff",
			"Velroy",
			"Eichhorst",
			"Tzadok",
			"Thien",
			
			"Sokar",
			"Lars",
			"Mystogan",
			"Aykroyd",
			"Oruam",
			"Abismo",
			"Stein",
			"Suleiman",
			"Heglon",
			
			"Sosaru",
			"Sagato",
			"Mergalo",
			"Rurivan",
			"Goivira",
			"Tesstor",
			
			"Bolzano",
			"Dorgatti",
			"Galbatorix",
			"Galux",
			"Moridoc",
			
			"Tellvoz",
			"Shidoki",
			"Morigata",
			
			"Kun'gva",
			
			"Lovarr",
			"Ursur",
			"Hroar",
			"Yviir",
			"Abrin",
			"Grizzled",
			
			"Haverac",
			"Terald",
			"Eric",
			"Perlimpînpin",
			"Humpire",
			
			"Orat",
			"Sarat",
			"Abernath",
			"Lyrin",
			"Exorin",
			
			"Kevin",
			"Starhino",
			"Phoebios",
			"Garssit",
			"Milkyblad",
			
			"Jiorn",
			"Konnda",
			"Emerik",
			"Gastron",
			
			"Punifer",
			"Pronyfer",
			
			"Dracool",
			"Kidey",
			"Nyano",
			"Asamarate",
			"Astrarotho",
			"Homoratey",
			"Yakuzota",
			"Feelingrop",
			"Aktale",
			"Irineu",
			"Dingleberry",
			"Endek",
			"Thwyln",
			
			"Darius",
			"Attila",
			"Theseus",
			"Samson",
			"Archelaos",
			"Melchisedek",
			"Valhera",
			"Greg",
			"Loki",
			
			"Drummas",
			"Wraith",
			"Necros",
			"Volt",
			
			"Sabjorn",
			"Helveten",
			"Himlans",
			
			"Bobbie",
			"Robin",
			"Rolf",
			
			"Kanato",
			
			"Micah",
			
			"Airdin",


		};
		
		
		/// <summary>
		/// Call before drawing names to start a fresh order; calling it again reorders the pools
		/// and restarts both cursors at 0.
		/// </summary>
		public static void Init()
		{
			// Cursors are reset along with the reorder, so the next draw from either pool starts
			// at the first entry of its new order.
			indexMale = 0;
			indexFemale = 0;
			// The results of Randomize are not assigned, so any reordering it makes applies to the
			// static lists themselves and is seen by every later GetName call.
			female.Randomize ();
			male.Randomize ();
			//On revérifie que la liste a bien deja bien dédoublé
			if(SGDebug.DebugOn)
			{
				// GetDoublon runs on each pool only when SGDebug.DebugOn is set, and its result
				// goes to Log only when it holds at least one entry, labelled with the pool it
				// came from.
				List<string> m = male.GetDoublon();
				List<string> f = female.GetDoublon();
				if(m.Count > 0)
				{
					m.Log("Male name",true);
				}
				if(f.Count > 0)
				{
					f.Log("Female name",true);
				}
			}
		}
		
		/// <summary>
		/// Returns the entry under the chosen pool's cursor, then moves that cursor one step.
		/// Because the cursor wraps to 0 after the last entry, a pool starts its order over only
		/// after every entry has been given out.
		/// </summary>
		public static string GetName(Gender gender)
		{
			// && binds tighter than ||, so Male always takes the male pool and Other takes it only
			// when FlipCoin is true; every other case, including Other on a false flip, falls to
			// the female pool.
			if(gender == Gender.Male || gender == Gender.Other && TorsaRen.Maths.FlipCoin)
			{
				string name = male[indexMale];
				indexMale++;
				// In a pool of 3, reading index 2 moves the cursor to 3, which is above Count - 1
				// = 2, so it returns to 0 for the next call.
				if(indexMale > male.Count - 1)
				{
					indexMale = 0;
				}
				return name;
			}
			else
			{
				string name = female[indexFemale];
				indexFemale++;
				// Same wrap rule for the female pool; this cursor is untouched by male draws, and
				// the male cursor by female draws.
				if(indexFemale > female.Count - 1)
				{
					indexFemale = 0;
				}
				return name;
			}
		}
	}
	
	

}
