/*
 * Fills the player HUD from AppModel.Instance.PlayerInfo. The HUD shows the experience bar, level,
 * gold, gems, truncated name and portrait. Enabling the panel refreshes everything. The Facebook
 * portrait loads asynchronously through ExternalTextureCache, which calls AddTexture when the
 * texture arrives. The add-money button plays a video and also ends the tutorial if it is running.
 */
using UnityEngine;

public class PlayerStatsController : MonoBehaviour {

	[SerializeField] private tk2dUIProgressBar _experience;
	[SerializeField] private tk2dTextMesh _lvlLabel;
	[SerializeField] private ShadowTextController _playerName; 
	[SerializeField] private tk2dSprite _defaultIcon;
	[SerializeField] private tk2dSpriteFromTexture _portraitFB;
	[SerializeField] private tk2dTextMesh _gold;
	[SerializeField] private tk2dTextMesh _gems;
    [SerializeField] private GameObject _addGemsButtom;

	private void OnEnable ()
	{
		RefreshAllPlayerStats ();
	}

    public void RefreshIcon()
    {
        // With a portrait URL, the default icon is hidden straight away and the portrait appears
        // only once the texture arrives. With no URL, the portrait is hidden and the default
        // icon's state is left as it is.
        if(!string.IsNullOrEmpty(FBManager.Instance.UserIconUrl))
        {
            _defaultIcon.gameObject.SetActive(false);
			ExternalTextureCache.Instance.GetTexture(FBManager.Instance.UserIconUrl, AddTexture);
        }
        else
        {
            _portraitFB.gameObject.SetActive(false);
        }
    }
    
	public void RefreshLabel()
	{
		_lvlLabel.text = AppModel.Instance.PlayerInfo.Lvl.ToString ();
	}
    
	public void RefreshExp()
	{
		// The float cast avoids integer division. For example, 30 experience out of 120 gives
		// 0.25. A zero ExpToNextLvl yields Infinity or NaN rather than an exception.
		_experience.Value = 
			(float) AppModel.Instance.PlayerInfo.Experience / AppModel.Instance.PlayerInfo.ExpToNextLvl;
	}

	public void UpdateMoney()
	{
		_gold.text = AppModel.Instance.PlayerInfo.Gold.ToString ();
		_gems.text = AppModel.Instance.PlayerInfo.Gems.ToString ();
	}

	public void UpdatePlayerName()
	{
		// Names longer than 14 characters are shortened with "..." by
		// StatsMenuController.SimpleName.
		string simpleName = StatsMenuController.SimpleName (AppModel.Instance.PlayerInfo.Name);
		_playerName.SetText (simpleName);
	}

	public void RefreshAllPlayerStats()
	{
		RefreshExp ();
		RefreshLabel ();
		UpdateMoney ();
		UpdatePlayerName ();
        RefreshIcon();
    }

	private void OnClickAddMoney()
	{
		AppodealManager.I.ShowVideo ();

		// When the tutorial is running, this click also ends it: it hides the black overlay,
		// clears the tutorial texts and saves the player info.
		if (AppModel.Instance.GameController.IsTutor) 
		{
			Debug.Log ("End tutor");
			AppModel.Instance.GameController.IsTutor = false;
			MenusManager.I.BlackBackground.SetActive (false);
			MenusManager.I.TutorTextController.OffAllText ();
			DataReader.Instance.SavePlayerInfo (AppModel.Instance.PlayerInfo);
		}
	}

    private void AddTexture(Texture texturePortrait)
    {
        // The sprite is built at 100 pixels per meter and anchored at its center.
        tk2dSpriteCollectionSize size = new tk2dSpriteCollectionSize();
        size.pixelsPerMeter = 100.0f;
        _portraitFB.Create(size, texturePortrait, tk2dBaseSprite.Anchor.MiddleCenter);

        tk2dSprite sprite = _portraitFB.gameObject.GetComponent(typeof(tk2dSprite)) as tk2dSprite;

	    if (sprite != null)
	    {
	        // A sprite ordering of 1 orders the portrait against sprites at the default order of
	        // 0.
	        sprite.SortingOrder = 1;
	    }

        _defaultIcon.gameObject.SetActive(false);
        _portraitFB.gameObject.SetActive(true);
    }
}
