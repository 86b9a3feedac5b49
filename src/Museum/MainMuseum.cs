/*
 * On start, fades the music in, calls SteamAPI.SubmitChildren, and plays the NPC's "greet"
 * animation with npc.Idle as its callback.
 */
namespace Museum
{
	using Town;
	using UnityEngine;

	public class MainMuseum : MainBase
	{
		[SerializeField]
		private NpcTown npc;

		protected override void Start()
		{
			Music.FadeInside(0.4f);
			SteamAPI.SubmitChildren();
			this.npc.Anim.Play("greet", false, new System.Action(this.npc.Idle), 1f, false, 0f);
		}
	}
}
