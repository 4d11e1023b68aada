using System.Collections.Generic;

/// <summary>
/// Arena settings are read from the XML the first time Instance is accessed, and are then cached
/// for the rest of the session.
/// </summary>
public class ArenasManager
{
	private static ArenasManager _instance;

	private ArenasManager()
	{
		Arenas = LevelInfoXmlReader.GetLocationInfo ();
	}

	public static ArenasManager Instance {
		get {
			// Lazy creation with no locking.
			return _instance ?? (_instance = new ArenasManager());
		}
	}

    /// <summary>
    /// Keyed by each location's "type" attribute.
    /// </summary>
    public Dictionary<string, ArenaInfo> Arenas { get; private set; }
}
