/*
 * Fills one leaderboard row from a LeaderboadrItem with its rank, shortened name, level and score.
 * When the item has an icon URL, the default icon is swapped for a portrait that is filled when
 * the texture cache calls back; without one, the default icon stays.
 */
using UnityEngine;

public class LeaderboardPersonView :MonoBehaviour
{
    [SerializeField] private tk2dTextMesh _txtRange;
    [SerializeField] private tk2dTextMesh _txtName;
    [SerializeField] private tk2dTextMesh _txtLvl;
    [SerializeField] private tk2dTextMesh _txtValue;
    [SerializeField] private tk2dSprite _iconDefaul;
    [SerializeField] private tk2dSpriteFromTexture _portraitFB;
    
    public void ShowUserPosition(LeaderboadrItem item)
    {
        Debug.Log(string.Format("{0}:{1} -- {2} ", item.Rank, item.UserName, item.Score));
         _txtRange.text = item.Rank.ToString();
        _txtLvl.text = item.Lvl.ToString();
        _txtName.text = StatsMenuController.SimpleName(item.UserName);
        _txtValue.text = item.Score.ToString();
        Debug.Log("iconUrl:"+ item.IconUrl);
        if(!string.IsNullOrEmpty(item.IconUrl))
        {
            _iconDefaul.gameObject.SetActive(false);
            _portraitFB.gameObject.SetActive(true);
        ExternalTextureCache.Instance.GetTexture(item.IconUrl, AddTexture);
        }
        else
        {
            _iconDefaul.gameObject.SetActive(true);
            _portraitFB.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The texture becomes a sprite at 200 pixels per meter, anchored at its centre. It gets
    /// sorting order 1 when a tk2dSprite is present on the same object.
    /// </summary>
    private void AddTexture(Texture texturePortrait)
    {
        tk2dSpriteCollectionSize size = new tk2dSpriteCollectionSize();
        size.pixelsPerMeter = 200.0f;
        _portraitFB.Create(
        size,
        texturePortrait,
        tk2dBaseSprite.Anchor.MiddleCenter
        );
        var sprite = _portraitFB.gameObject.GetComponent(typeof(tk2dSprite)) as tk2dSprite;
        if (sprite != null)
        {
            sprite.SortingOrder = 1;
        }
       
    }
}
