/*
 * Shows a player name on a text mesh together with its shadow copy, and toggles its visibility.
 */
using UnityEngine;

public class PlayerNameController : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh _name;

    [SerializeField]
    private tk2dTextMesh _shadow;

    public void SetPlayerName(string playerName)
    {
        // A null name leaves the current text unchanged. Commit applies each text change.
        if (playerName == null) { return; }
        _name.text = playerName;
        _name.Commit();

        _shadow.text = playerName;
        _shadow.Commit();
    }

    public void ShowName(bool show)
    {
        gameObject.SetActive(show);
    }
}
