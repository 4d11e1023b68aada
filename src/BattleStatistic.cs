/// <summary>
/// Counts shots, hits and headshots and reports whole-number percentages: Accuracy is hits per
/// shot, Skill is headshots per hit, each 0 when its divisor is zero; 2 hits from 3 shots gives 200
/// / 3 = 66.
/// </summary>
public class BattleStatistic
{
	private int _headShots;
	private int _hits;
	
	public int Shots { get; private set; }
	public int Accuracy
	{
		get 
		{
			if (Shots == 0)
				return 0;
			
			return _hits * 100 / Shots; 
		}
	}
	
	public int Skill
	{
		get 
		{
			if (_hits == 0)
				return 0;
			return _headShots * 100 / _hits; 
		}	
	}
	
	public void AddShot()
	{
		Shots++;
	}
	
	public void HitPlayer(bool isHeadShot)
	{
		_hits++;
		if (isHeadShot)
			_headShots++;
	}
	
	public void Clear()
	{
		Shots = 0;
		_headShots = 0;
		_hits = 0;	
	}
}
