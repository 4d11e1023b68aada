/*
 * On each enable, the title is rebuilt with the current month's full name in the current culture.
 */
using UnityEngine;
using System;

public class ShowTitleMonthView : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh _title;

    private void OnEnable()
    {
        _title.text = string.Format("{0:MMMM} Leaferboard",DateTime.Now);
    }
}
