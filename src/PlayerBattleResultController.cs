/*
 * Each time it is enabled, fills one side of the battle result screen with shots, accuracy, skill
 * and a "Winner" label, taken from the multiplayer or AI statistics according to the game type.
 */
using UnityEngine;

public class PlayerBattleResultController : MonoBehaviour
{
	/// <summary>
	/// Chooses the side. The column shows "Winner" when IsWin equals this flag, so when IsWin is
	/// false the opponent's column gets the label.
	/// </summary>
	[SerializeField] private bool _isPlayer;

	[SerializeField] private tk2dTextMesh _shots;
	[SerializeField] private tk2dTextMesh _accuracy;
	[SerializeField] private tk2dTextMesh _skill;
	[SerializeField] private tk2dTextMesh _win;

	private BattleStatistic _statisticInfo;

	private void OnEnable()
	{
		switch (AppModel.Instance.GameController.GameType)
		{
			case LevelType.Multiplayer:
				_statisticInfo = _isPlayer ? AppModel.Instance.MultiplayerController.PlayerStatistic : AppModel.Instance.MultiplayerController.OpponentStatistic;
				_win.text = AppModel.Instance.MultiplayerController.IsWin == _isPlayer ? "Winner" : string.Empty;
			break;
			case LevelType.AiOpponent:
				_statisticInfo = _isPlayer ? AppModel.Instance.GameController.BattleAiStatistic.PlayerStatistic : AppModel.Instance.GameController.BattleAiStatistic.OpponentStatistic;
				_win.text = AppModel.Instance.GameController.BattleAiStatistic.IsWin == _isPlayer ? "Winner" : string.Empty;
			break;
		}

		// For any other level type, _statisticInfo keeps what it held from an earlier enable,
		// which is null the first time, and the labels are left as they were.
		if (_statisticInfo == null)
		{
			Debug.LogWarning("Statistic info = null");
			return;
		}

		_shots.text		= _statisticInfo.Shots.ToString();
		_accuracy.text	= _statisticInfo.Accuracy.ToString();
		_skill.text		= _statisticInfo.Skill.ToString();
	}
}
