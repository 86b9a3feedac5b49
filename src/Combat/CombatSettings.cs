/*
 * Holds inspector-tuned combat timings and text colours, fixed combat constants, and position
 * tables for fighters and their UI. Positions are looked up by group size minus one, then by slot;
 * enemies use table values as they are, while allies get the same layout mirrored across x.
 */
namespace Combat {
using System.Collections.Generic;
using TorsaRen;
using UnityEngine;
using UnityEngine.Serialization;

public class CombatSettings : SGBehaviour {
	[Header("Animation Distances")]
	[SerializeField] private float atkDistance;
	[SerializeField] private float atkReachSpeed;
	[SerializeField] private float preAttackDuration;

	[Header("Timing")]
	[SerializeField] private float combatStartDelay;
	[SerializeField] private float firstWaveTurnDelay;
	[SerializeField] private float turnIntervalDelay = 1;

	[SerializeField] private float disappearDuration;
	[SerializeField] private float spawnDelay;
	[SerializeField] private float spawnDuration;

	[Header("Actions")]
	[SerializeField] private ActionSettings actions;

	[Header("Text Colors")]
	[SerializeField] private Color counterColor;
	[SerializeField] private Color skillColor;
	[SerializeField] private Color malusColor;
	[SerializeField] private Color bonusColor;
	[SerializeField] private Color ringColor;

	private const float KukuOffset = -0.4f;
	private const float KukuOffsetUI = -40f;

	public const float DayPerWon = 1f;
	public const float HeroTargetedChance = 65;
	public const float FastTimerCoef = 2f;
	public const float SlowTimerCoef = 0.5f;
	public const float PromptCriticDuration = 0.5f;
	public const float BlockCounterTiming = 0.14f;
	public const float DodgeCounterTiming = 0.2f;

	/// <summary>
	/// World positions by group size: key 0 holds one slot, key 1 two and key 2 three. Sizes
	/// outside 1–3, or a slot beyond the group, make the lookups throw.
	/// </summary>
	private Dictionary<int, Vector3[]> fighterPos = new Dictionary<int, Vector3[]> {
		{
			0,
			new[] {
				new Vector3(3.4f, -1.6f),
			}
		},
		{
			1,
			new[] {
				new Vector3(2.5f, -0.8f),
				new Vector3(3.4f, -2.4f),
			}
		},
		{
			2,
			new[] {
				new Vector3(2.5f, -0.7f),
				new Vector3(3.5f, -1.6f),
				new Vector3(4f, -2.9f),
			}
		},
	};

	/// <summary>
	/// UI positions for each fighter's panel, keyed like fighterPos.
	/// </summary>
	private Dictionary<int, Vector3[]> npcPos = new Dictionary<int, Vector3[]> {
		{
			0,
			new[] {
				new Vector3(340, -217),
			}
		},
		{
			1,
			new[] {
				new Vector3(530, -90),
				new Vector3(550, -200),
			}
		},
		{
			2,
			new[] {
				new Vector3(570, KukuOffsetUI),
				new Vector3(590, -140),
				new Vector3(610, -240),
			}
		},
	};

	/// <summary>
	/// Offset of the hit effect on a fighter for each direction, including None.
	/// </summary>
	private Dictionary<Direction, Vector3> impactSpot = new Dictionary<Direction, Vector3>() {
		{Direction.Back, new Vector3(-0.2f, 1.2f)},
		{Direction.Down, new Vector3(0, 0.1f)},
		{Direction.Front, new Vector3(0.2f, 1.2f)},
		{Direction.None, new Vector3(0, 1.2f)},
		{Direction.Up, new Vector3(0, 2)},
	};


	public ActionSettings Actions { get { return actions; } }
	public float AtkDistance { get { return atkDistance; } }
	public float AtkReachSpeed { get { return atkReachSpeed; } }
	public float PreAttackDuration { get { return preAttackDuration; } }
	public float FirstWaveTurnDelay { get { return firstWaveTurnDelay; } }
	public float TurnIntervalDelay { get { return turnIntervalDelay; } }
	public float CombatStartDelay { get { return combatStartDelay; } }
	public float DisappearDuration { get { return disappearDuration; } }
	public float SpawnDelay { get { return spawnDelay; } }
	public float SpawnDuration { get { return spawnDuration; } }

	
	public Color RingColor { get { return ringColor; } }
	public Color CounterColor { get { return counterColor; } }
	public Color SkillColor { get { return skillColor; } }
	public Color MalusColor { get { return malusColor; } }
	public Color BonusColor { get { return bonusColor; } }


	/// <summary>
	/// Middle slot of the three-enemy layout, (3.5, -1.6).
	/// </summary>
	public Vector3 MeleeHitAllPos() { return fighterPos[2][1]; }
	/// <summary>
	/// Mirrors the enemy layout: AllyPos(2, 1) returns (-3.4, -2.4), facing EnemyPos(2, 1) at (3.4,
	/// -2.4). AllyUIPos mirrors the UI table the same way.
	/// </summary>
	public Vector3 AllyPos(int nb, int num) { return new Vector3(-fighterPos[nb-1][num].x, fighterPos[nb-1][num].y); }
	public Vector3 AllyUIPos(int nb, int npcNum) { return new Vector3(-npcPos[nb-1][npcNum].x, npcPos[nb-1][npcNum].y); }
	public Vector3 EnemyPos(int nb, int num) { return fighterPos[nb-1][num]; }
	public Vector3 EnemyUIpose(int nb, int num) { return npcPos[nb - 1][num]; }
	public Vector3 ImpactSpot(Direction direction) { return impactSpot[direction]; }
}
}
