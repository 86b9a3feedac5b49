using UnityEngine;

/// <summary>
/// Scene component with no behaviour.
/// </summary>
public class MainTest : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
