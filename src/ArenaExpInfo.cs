/// <summary>
/// Holds a pair of experience amounts, one for a win and one for a loss.
/// </summary>
public class ArenaExpInfo {
	private int _winExp;
	private int _loseExp;

	public ArenaExpInfo(int winExp, int loseExp){
		_winExp = winExp;
		_loseExp = loseExp;
	}

	public int WinExp	{
		get{ return _winExp;}
		set{ _winExp = value;}
	}

	public int LoseExp	{
		get{ return _loseExp;}
		set{ _loseExp = value;}
	}
}
