/*
 * Lazily creates one shared LevelManager, loading its level list from LevelsXmlParser only on
 * first Instance access.
 */
using System.Collections.Generic;

public class LevelManager
{
	private static LevelManager _instance;

	private LevelManager()
	{
		this.LevelsInfos = LevelsXmlParser.GetLevelsInfos(null);
	}

	public List<LevelInfo> LevelsInfos { get; private set; }

	public static LevelManager Instance
	{
		get
		{
			return _instance ?? (_instance = new LevelManager());
		}
	}
}
