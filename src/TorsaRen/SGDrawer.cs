namespace TorsaRen
{
	/// <summary>Drawing order of on-screen helpers such as a Timer's display.</summary>
	public static class SGDrawer
	{
		public enum Priority { Normal, Overlay }
	}
}
