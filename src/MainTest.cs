using UnityEngine;

/// <summary>
/// The BootAudio scene's component: once the audio object is up, it continues the boot chain.
/// </summary>
public class MainTest : MainBase
{
	protected override void Start()
	{
		base.Start();
		checkBoot();
	}

	private void Update()
	{
	}
}
