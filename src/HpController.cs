/*
 * Passes a health value straight to the assigned progress bar's Value.
 */
using UnityEngine;

public class HpController : MonoBehaviour
{
    [SerializeField]
    private tk2dUIProgressBar _hpProgressBar;

    public void SetHp(float value )
    {
        _hpProgressBar.Value = value;
    }
}
