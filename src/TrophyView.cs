using Museum;
using TorsaRen;
using TorsaRen.UI;

public class TrophyView : SGButton
{
	private TrophyId id;

	protected override void Awake()
	{
		base.Awake();
		id = name.ToEnum<TrophyId>();
		updateView();
	}

	protected override void Enter()
	{
		base.Enter();
		MuseumInfo.Instance.ShowInfo(id);
	}

	private void updateView()
	{
		gameObject.SetActive(GameStats.Get(GameStatsId.Trophy.Str() + id) > 0);
	}
}
