using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Game events for analytics. There is no analytics server, so each event is only logged.
/// </summary>
public static class Analytics {
	public static void Send(string eventName, Dictionary<string, object> parameters = null) {
		Debug.Log("Analytics " + eventName + (parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value))));
	}

	public static void SendStageComplete(int combatNum) {
		Send("StageComplete", new Dictionary<string, object> { { AnalyticsParam.Value, combatNum } });
	}
}
