/*
 * Writes the round text to the label and its shadow and commits each one, so SetRound(3) shows
 * "Round 3" on both.
 */
using UnityEngine;

public class RoundSignboardController : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh _roundLabel;

    [SerializeField]
    private tk2dTextMesh _labelShadow;

    [SerializeField]
    private Transform _postHandler;

    public Transform PostHandler 
    {
        get { return _postHandler; } 
    }

    public void SetRound(int currentRound)
    {
        var sign = "Round " + currentRound;
        _roundLabel.text =sign;
        _roundLabel.Commit();
        _labelShadow.text = sign;
        _labelShadow.Commit();
    }
}
