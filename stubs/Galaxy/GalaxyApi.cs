// Stand-in for the GOG Galaxy SDK's API types (Galaxy.Api): only the user id the game reads.
namespace Galaxy.Api {
	public class GalaxyID {
		readonly ulong value;
		public GalaxyID(ulong value) { this.value = value; }
		public ulong ToUint64() { return value; }
		public override string ToString() { return value.ToString(); }
	}
}

// src imports this namespace and uses nothing from it: one error type declares it.
namespace Galaxy.Api.Errors {
	public class GalaxyError : System.Exception { public GalaxyError(string message) : base(message) { } }
}
