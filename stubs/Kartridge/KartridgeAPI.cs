// Stand-in for the game's Kartridge wrapper KartridgeAPI: each call is logged and does nothing else.
using UnityEngine;

public class KartridgeAPI : MonoBehaviour {
	public static KartridgeAPI Instance { get; private set; }

	void Awake() { Instance = this; }

	static void log(string call) { Debug.Log("KartridgeAPI." + call); }

	public void SubmitAllStat() { log("SubmitAllStat()"); }
	public void SubmitBestRelationship() { log("SubmitBestRelationship()"); }
	public void SubmitBoss() { log("SubmitBoss()"); }
	public void SubmitFish() { log("SubmitFish()"); }
	public void SubmitMedal() { log("SubmitMedal()"); }
	public void SubmitPet() { log("SubmitPet()"); }
}

// The Kartridge SDK's achievements namespace: src imports it and uses nothing from it; one type declares it.
namespace Kartridge.Achievements {
	public class KartridgeAchievement { public string Id; }
}
