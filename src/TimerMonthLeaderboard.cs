using UnityEngine;
using System;

public class TimerMonthLeaderboard : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh _timer;
    private DateTime _endDate;

    private void OnEnable()
    {
        var now = System.DateTime.Now;
        // The first day of the next month at midnight local time, set when the object is enabled.
        _endDate = new DateTime(now.Year, now.Month, 1).AddMonths(1);

    }
    private void Update()
    {
        // Past the month's end, the countdown goes on to the end of the next month.
        if (System.DateTime.Now >= _endDate)
            _endDate = _endDate.AddMonths(1);
        var dif = _endDate - System.DateTime.Now;
        _timer.text = string.Format("Tourney will close in: {0} days {1:d2}:{2:d2}:{3:d2}", dif.Days, dif.Hours, dif.Minutes, dif.Seconds);
    }
}
