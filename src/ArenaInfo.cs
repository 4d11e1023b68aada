/*
 * Holds one arena's name, buy-in, and gold for a win and for a loss, plus a map from an integer id
 * to ArenaExpInfo experience amounts; LevelInfoXmlReader builds one per location element.
 */
using System.Collections.Generic;

public class ArenaInfo
{
	private int _buyIn;
	private int _winGold;
	private int _loseGold;
	private string _name;
	private Dictionary<int, ArenaExpInfo> _arenaExpInfo = new Dictionary<int, ArenaExpInfo> ();

	public ArenaInfo() {}
	public ArenaInfo(string name, int buyIn, int winGold, int loseGold, Dictionary<int, ArenaExpInfo> arenaExpInfo = null)
	{
		_buyIn = buyIn;
		_winGold = winGold;
		_loseGold = loseGold;
		// Leaving out the dictionary stores null here, while the parameterless constructor starts
		// with an empty map.
		_arenaExpInfo = arenaExpInfo;
		_name = name;
	}

	public string Name	{
		get { return _name; }
		set { _name = value; }
	}

	public int BuyIn	{
		get { return _buyIn; }
		set { _buyIn = value; }
	}

	public int WinGold	{
		get { return _winGold; }
		set { _winGold = value; }
	}

	public int LoseGold	{
		get { return _loseGold; }
		set { _loseGold = value; }
	}

	public Dictionary<int, ArenaExpInfo> ArenaExpInfo	{
		get { return _arenaExpInfo; }
		set { _arenaExpInfo = value; }
	}
}
