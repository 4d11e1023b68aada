/*
 * Keeps the energy counter in step with wall-clock time. On enable it reads the last change time
 * saved in PlayerPrefs and grants one energy for each whole regeneration interval that has passed
 * since then. Each frame it counts down to the next grant until energy is full. It also takes one
 * energy whenever the game controller raises actionStartGame. Every nonzero change refreshes the
 * label and spawns a floating points effect. PlayerEnergyManager holds the energy count, and this
 * class only keeps the timestamp.
 */
using System;
using UnityEngine;

public class FoodUiController : MonoBehaviour
{
    [SerializeField] private ShadowTextController _energyValueLabel;
    [SerializeField] private ShadowTextController _time;

    private DateTime _lastTimeChangeMeat;
    /// <summary>
    /// One regeneration interval, with GameConstants.TIME_ADD_ENERGY taken as minutes.
    /// </summary>
    private TimeSpan _timer = new TimeSpan(0, GameConstants.TIME_ADD_ENERGY, 0);

    void OnEnable()
    {
        // The saved time must be loaded before GetCountAddMeat, which measures elapsed time from
        // it. A positive grant then resets the time to now, so any partial interval is dropped.
        // For example, with a 300 s interval and 730 s away, 2 energy are granted and the
        // countdown restarts from zero.
        _lastTimeChangeMeat = GetLastTimeMeat();
        ChangeMeat(GetCountAddMeat());
        UpdateMeat();
        // Each game start costs one energy. OnDisable removes the handler, so a disabled
        // controller is not called.
        AppModel.Instance.GameController.actionStartGame += MinusFood;
    }

    void OnDisable()
    {
        AppModel.Instance.GameController.actionStartGame -= MinusFood;
    }

    private void MinusFood()
    {
        ChangeMeat(-1);        
    }

    void Update()
    {
        if (PlayerEnergyManager.IsEnergyFull)
        {
            _time.SetText("Full");            
            return;
        }
        UpdateViewTime();                
    }

    public void UpdateMeat()
    {
        _energyValueLabel.SetText(PlayerEnergyManager.EnergyCount.ToString());
    }

    public void ChangeMeat(int changeValue, Action callback = null)
    {
        // Gaining energy restarts the countdown from now and saves that time before the count
        // changes.
        if (changeValue > 0)
        {
            CommitLastMeatTime();
            PlayerEnergyManager.AddEnergy(changeValue);
        }
        else if (changeValue < 0)
        {
            // When energy drops from full, the countdown starts at this moment instead of at the
            // old timestamp.
            if(PlayerEnergyManager.IsEnergyFull)
            {
                _lastTimeChangeMeat = DateTime.Now;
                CommitLastMeatTime();
            }
            PlayerEnergyManager.RemoveEnergy(-changeValue);        
            AppModel.Instance.ControllersManager.SoundController.PlaySound(Sound.EatMeat, ArrowType.SimpleArrow);
        }
        UpdateMeat();
        // A zero change (such as no intervals elapsed on enable) only refreshes the label and
        // spawns no effect.
        if (changeValue == 0)
            return;

        // Clamps only the upper end: +25 shows 10, while -1 passes through as -1.
        AddEffect(Mathf.Min(changeValue, 10), callback);
    }

    private void AddEffect(int energyChange, Action callback)
    {
        GameObject effect = (GameObject)Instantiate(Resources.Load("MeatPoints"), _energyValueLabel.transform.position, Quaternion.identity);
        effect.layer = 8;
        effect.GetComponent<PointsController>().Initialize(energyChange, null, false, false, 3f, callback);        
    }

    /// <summary>
    /// Saves the time right away, so a restart of the app measures regeneration from this moment.
    /// </summary>
    private void CommitLastMeatTime()
    {
        _lastTimeChangeMeat = DateTime.Now;
        PlayerPrefs.SetString("MeatTime", _lastTimeChangeMeat.ToString());
        PlayerPrefs.Save();
    }

    public static DateTime GetLastTimeMeat()
    {
        // A missing key reads as empty, and returning now makes the first launch grant zero
        // intervals.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("MeatTime")))
        {
            return DateTime.Now;
        }
        return DateTime.Parse(PlayerPrefs.GetString("MeatTime"));
    }

    private int GetCountAddMeat()
    {
        int timeDiff = (int)(DateTime.Now - _lastTimeChangeMeat).TotalSeconds;
        // Both values are whole seconds, so integer division counts complete intervals only.
        return timeDiff / (int)_timer.TotalSeconds;
    }

    private void UpdateViewTime()
    {
        // Remaining time equals the interval minus the time since the last change. When it falls
        // below one second, one energy is granted and the countdown restarts.
        TimeSpan timer = _timer - (DateTime.Now - _lastTimeChangeMeat);
        if (timer.TotalSeconds < 1)
        {
            ChangeMeat(1);
            _lastTimeChangeMeat = DateTime.Now;
        }
        // Only the minute and second parts are shown, as mm:ss.
        string text = string.Format("{0:d2}:{1:d2}", timer.Minutes, timer.Seconds);
        _time.SetText(PlayerEnergyManager.IsEnergyFull ? "Full" : text);
    }
}
