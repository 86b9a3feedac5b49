// temporary probe (boot helper), to be removed
using Host;
using Xunit;
namespace Game.Tests
{
	public class TmpBootProbe : GameTest
	{
		[Fact]
		public void Probe()
		{
			foreach (var s in System.Environment.GetEnvironmentVariable("PROBE").Split(','))
			{ System.Console.Error.WriteLine("PROBE " + s); GameHost.Boot(s); for (int k = 0; k < 8; k++) { GameHost.Seconds(0.25f); int max = 0; string deep = "";
				foreach (var t in UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>()) { int d = 0; var names = ""; for (var x = t; x != null && d < 500; x = x.parent) { d++; if (d < 8) names += x.name + "<"; } if (d > max) { max = d; deep = names; } }
				System.Console.Error.WriteLine("DEPTH " + max + " " + deep); } }
		}
	}
}
