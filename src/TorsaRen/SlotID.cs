/*
 * Groups the slot name strings by face, body and equipment parts. The values are case-sensitive
 * and mix lowercase with camel case, so they must match exactly wherever they are used as keys.
 */
namespace TorsaRen
{
	public class SlotID
	{
		public class face
		{
			public const string BEARD = "beard";
			public const string EYES = "eyes";
			public const string HAIR = "hair";
			public const string HAIR_BACK = "hairBack";
			public const string MOUTH = "mouth";
		}

		public class body
		{
			public const string CHEST = "chest";
			public const string FOOT1 = "foot1";
			public const string FOOT2 = "foot2";
			public const string HAND1 = "hand1";
			public const string HAND2 = "hand2";
			public const string HEAD = "head";
			public const string SHOULDER1 = "shoulder1";
			public const string SHOULDER2 = "shoulder2";
		}

		public class equip
		{
			public const string HELMET = "helmet";
			public const string HAND1_HOLD = "hand1Hold";
			public const string HAND2_HOLD = "hand2Hold";
		}
	}

}
