using UnityEngine;

/// <summary>
/// Парень делающий штрихи предполагаемой стрелой.
/// </summary>
public class ArrowTrail : MonoBehaviour
{
    private const float XInterval = 1.5f;
    private const float StartXInterval = 1.0f;
    [SerializeField] private GameObject _trailPoint;
    private GameObject _trailObj;
    private float _maxXTime;
    private float _xMax;
    private float _lastUpdateTime;
    private float _currentUpdateTime;
    private float _gravity;
    private float _wind;
    private Vector2 _startSpeedProjection;
    private Vector3 _startPosition;
    private float _lastUpdateX;
    private float _currentUpdateX;
    private float _initializeTime;
    private float _zPosition;

    /// <summary>
    /// Рисует штрих, если что-либо должен рисовать. 
    /// </summary>
    public void DrawTrail()
    {
        // Elapsed flight time since Initialize; points are added only for the x range covered
        // since the previous call.
        _currentUpdateTime = Time.time - _initializeTime;
        var minX = 0f;
        var maxX = 0f;
        _lastUpdateX = GetXByTime(_lastUpdateTime);
        _currentUpdateX = GetXByTime(_currentUpdateTime);
        // _maxXTime is 1000 seconds, so the restriction branch runs only on the frame that crosses
        // it and caps x at _xMax.
        if (_maxXTime < _lastUpdateTime || _maxXTime > _currentUpdateTime)
        {
            //default case
            minX = Mathf.Min(_lastUpdateX, _currentUpdateX);
            maxX = Mathf.Max(_lastUpdateX, _currentUpdateX);
        }
        else if (_lastUpdateTime <= _maxXTime && _maxXTime <= _currentUpdateTime)
        {
            //restriction case.
            //последнее обновление / было до максимально допустимого момента
            //подсчитанного по иксу.
            //следевательно max высчитывается до максимального, после этого
            //case перестает выполняться.
            minX = Mathf.Min(_lastUpdateX, _currentUpdateX);
            maxX = _xMax;
        }
        //ситуация - стрелка ещё не долетела до стартового отступа, обновлять
        //ничего не надо
        if (maxX < _startPosition.x + StartXInterval)
            return;
        //стартовый x - айдет если стартовый x геймплейно вычислованого х м
        //меньше минимального или ровно проходит через.
        float startX;
        // Snap the first point onto the grid StartXInterval + n*XInterval from the start x, e.g.
        // start 0, minX 5.2 gives 1.0 + 1.5*2 = 4.0.
        if (minX <= _startPosition.x + StartXInterval 
            && _startPosition.x + StartXInterval <= maxX)
            startX = _startPosition.x + StartXInterval;
        else
            startX = _startPosition.x + StartXInterval 
                + XInterval * (int) ((minX - (_startPosition.x + StartXInterval)) / XInterval);
        //добавим интервал, чтобы не вычислять все по 10 раз.
        for (var i = startX + XInterval; i <= maxX; i += XInterval)
        {
            // Solves x(t) = x0 + vx*t + wind*t^2/2 for the time at which the arrow reaches x = i.
            var d = _startSpeedProjection.x*_startSpeedProjection.x - 2*_wind*(_startPosition.x - i);
            float t1, t2;
            // With no wind the quadratic degenerates and time is distance over horizontal speed.
            if (_wind != 0)
            {
                t1 = (-_startSpeedProjection.x - Mathf.Sqrt(d))/_wind;
                t2 = (-_startSpeedProjection.x + Mathf.Sqrt(d))/_wind;
            }
            else
            {
                t1 = (i - _startPosition.x) / _startSpeedProjection.x; //by speed projection
                t2 = t1;
            }
            // Only the t2 root is used for the point.
            DrawPointByTime(t2, i);
        }
        _lastUpdateTime = _currentUpdateTime;
    }

    private void DrawPointByTime(float time, float xCurrent)
    {
        if (time >= _lastUpdateTime &&
            time <= _currentUpdateTime)
        {
            var y = GetYByTime(time);
            //высчитываем и спавним новую точку.
            var newObj = Instantiate(_trailPoint,
                new Vector3(xCurrent, y, _zPosition), Quaternion.identity);
            //устанавливаем в качестве родителя класс.
            newObj.transform.parent = _trailObj.transform;
        }
    }

    private float GetYByTime(float time)
    {
        // Standard ballistic height with gravity pulling down.
        return _startPosition.y + _startSpeedProjection.y*time - _gravity*time*time/2;
    }

    private float GetXByTime(float time)
    {
        // Wind acts as constant horizontal acceleration.
        return _startPosition.x + _startSpeedProjection.x*time + _wind*time*time/2;
    }

    public void Initialize(Vector3 startPosition, Vector2 startSpeedProjection,
        float zPosition, float gravity, float windResultValue)
    {
        //обнуляем текущие шарики.
        ClearTrail();
        _zPosition = zPosition;
        _initializeTime = Time.time;
        _startPosition = startPosition;
        _startSpeedProjection = startSpeedProjection;
        _gravity = gravity;
        _wind = windResultValue;
        _lastUpdateTime = 0;
        _maxXTime = 1000f;
        _xMax = GetXByTime(_maxXTime);
    }

    /// <summary>
    /// Очистка родительского объекта. Дабы избежать утечки памяти.
    /// </summary>
    public void ClearTrail()
    {
        // Points are parented here so destroying this one object removes them all.
        if (_trailObj != null)
            Destroy(_trailObj);
        _trailObj = new GameObject("ArrowTrailPoints");
    }
}
