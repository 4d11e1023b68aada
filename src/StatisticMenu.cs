/*
 * Fills and runs the pre-battle screen for an AI match. Initialize shows the prize and the
 * player's level, name and portrait, then calls SetOpponent to fill in opponent 0. Portraits load
 * through ExternalTextureCache callbacks that swap in the downloaded texture. The fight button or
 * a 10-second timer calls StartGame, which starts an AiOpponent level and hides the screen.
 */
using UnityEngine;

public class StatisticMenu : MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh _prizeLabel;

	[SerializeField]
	private tk2dTextMesh _playerLvl;

	[SerializeField]
	private ShadowTextController _playerName;

	[SerializeField]
	private tk2dSprite _defaultIcon;

	[SerializeField]
	private tk2dSpriteFromTexture _portraitFB;

	[SerializeField]
	private GameObject _playerReady;

	[SerializeField]
	private tk2dTextMesh _opponentLvl;

	[SerializeField]
	private ShadowTextController _opponentName;

	[SerializeField]
	private tk2dSprite _defaultIconOp;

	[SerializeField]
	private tk2dSpriteFromTexture _portraitFBOp;

	[SerializeField]
	private GameObject _opponentReady;

	[SerializeField]
	private GameObject _opponentInfo;

	[SerializeField]
	private GameObject _fightButton;
    
	[SerializeField]
	private GameObject _fightButtonBlock;

	[SerializeField]
	private TimerController _timer;

	[SerializeField]
	private GameObject _commonMenu;

	[SerializeField]
	private GameObject _waitnigMenu;

	[SerializeField]
	private ResultAiBattleMenu _resultAiBattleMenu;

	#region Public fields

	public GameObject WaitingMenu
	{
		get { return _waitnigMenu; }
	}

	public ResultAiBattleMenu ResultAiBattleMenu
	{
		get { return _resultAiBattleMenu; }
	}

	#endregion

	#region Private Methods

	private void OnClickFightButton()
	{
        StartGame();
    }

    private void OnClickBack()
    {
        gameObject.SetActive(false);
        AppModel.Instance.GameController.MenuManager.MainMenu.gameObject.SetActive(true);
        AppModel.Instance.GameController.MenuManager.StaticMenu.gameObject.SetActive(true);
    }

	private void AddTextureForPlayer(Texture texturePortrait)
	{
		// Builds a sprite from the downloaded texture at 70 pixels per meter, centred. Sorting
		// order 1 keeps it above the default icon's layer.
		var spriteCollectionSize = new tk2dSpriteCollectionSize();
		spriteCollectionSize.pixelsPerMeter = 70;
		_portraitFB.Create(spriteCollectionSize, texturePortrait, tk2dBaseSprite.Anchor.MiddleCenter);
		var spriteFBIcon = _portraitFB.gameObject.GetComponent(typeof (tk2dSprite)) as tk2dSprite;
		if (spriteFBIcon != null)
		{
			spriteFBIcon.SortingOrder = 1;
		}
	}

	/// <summary>
	/// Same as AddTextureForPlayer, but it also swaps the default icon for the portrait, because
	/// SetOpponent shows the default icon until the texture arrives.
	/// </summary>
	private void AddTextureForOpp(Texture texturePortrait)
	{
		var spriteCollectionSize = new tk2dSpriteCollectionSize();
		spriteCollectionSize.pixelsPerMeter = 70;
		_portraitFBOp.Create(spriteCollectionSize, texturePortrait, tk2dBaseSprite.Anchor.MiddleCenter);
		var spriteFBIcon = _portraitFBOp.gameObject.GetComponent(typeof (tk2dSprite)) as tk2dSprite;
		if (spriteFBIcon != null)
		{
			spriteFBIcon.SortingOrder = 1;
		}
        _defaultIconOp.gameObject.SetActive(false);
		_portraitFBOp.gameObject.SetActive(true);
	}
	#endregion


	#region Public methods

    public void OpponentReady()
    {
        _opponentReady.SetActive(true);
    }

	/// <summary>
	/// Shows opponent 0. Without an icon URL its portrait stays hidden and the default icon is
	/// shown.
	/// </summary>
	public void SetOpponent()
	{
		_opponentLvl.text = AppModel.Instance.GetOpponentByIndex(0).Lvl.ToString();
		_opponentName.SetText(AppModel.Instance.GetOpponentByIndex(0).Name);
		// Resets to the default icon first, so an opponent without an icon URL never keeps a
		// previous opponent's portrait.
		_portraitFBOp.gameObject.SetActive(false);
		_defaultIconOp.gameObject.SetActive(true);
		if (!string.IsNullOrEmpty(AppModel.Instance.GetOpponentByIndex(0).IconUrl))
		{
			ExternalTextureCache.Instance.GetTexture(AppModel.Instance.GetOpponentByIndex(0).IconUrl, AddTextureForOpp);
		}
		_opponentInfo.SetActive(true);
		_fightButton.SetActive(true);
		// When the 10-second timer ends it starts the game without a button press. The fight
		// button calls the same StartGame.
		_timer.SetTimer(10, StartGame);
	}

	public void Initialize()
	{
		// Uses arena "1", the same arena whose gold ResultAiBattleMenu pays out.
		Initialize("1");
	}

	public void Initialize(string nameArena)
	{
		_prizeLabel.text = ArenasManager.Instance.Arenas[nameArena].WinGold.ToString();
		_playerLvl.text = AppModel.Instance.PlayerInfo.Lvl.ToString();
		_playerName.SetText(AppModel.Instance.PlayerInfo.Name);
		// With a URL the portrait is shown before its texture loads. Without one, only the
		// portrait is hidden and the default icon keeps its current state.
		if (!string.IsNullOrEmpty(FBManager.Instance.UserIconUrl))
		{
            _defaultIcon.gameObject.SetActive(false);
			_portraitFB.gameObject.SetActive(true);
			ExternalTextureCache.Instance.GetTexture(FBManager.Instance.UserIconUrl, AddTextureForPlayer);
		}
		else
		{
			_portraitFB.gameObject.SetActive(false);
		}
		gameObject.SetActive(true);
		WaitingMenu.SetActive(true);
		_commonMenu.SetActive(true);
		_fightButtonBlock.SetActive(false);
		// Opponent setup comes last, after the screen and panels are active, and it starts the
		// countdown.
		SetOpponent();
	}

	private void StartGame()
	{
        AppModel.Instance.GameController.StartGame(global::LevelType.AiOpponent);
		// Hides this screen after the level start has been requested.
		gameObject.SetActive(false);
	}
	#endregion
}
