using UnityEngine;
using UnityEngine.UI;

public class GameStatsView : MonoBehaviour
{
	[SerializeField] private Text title = null;
	[SerializeField] private Text value = null;

	public Text Title { get { return title; } }
	public Text Value { get { return value; } }
}
