/// <summary>
/// The wind of each turn of a battle: a scenario is a fixed cycle of winds, one per turn. Scenario
/// 0 is calm (Hit the Apple); a new battle picks one of the others at random. The scenario index
/// is what the players exchange, so both sides see the same winds.
/// </summary>
public class WindScenario
{
    private static readonly int[][] Scenarios =
    {
        new[] {0, 0, 0, 0, 0, 0, 0, 0},
        new[] {1, 2, 2, 3, 1, 0, -1, -2},
        new[] {-1, -2, -3, -2, 0, 1, 2, 1},
        new[] {2, 4, 3, 1, -1, -3, -4, -2},
        new[] {-3, -1, 1, 3, 5, 3, 0, -2},
        new[] {0, 1, -1, 2, -2, 3, -3, 4},
        new[] {-2, -4, -5, -3, -1, 2, 4, 5}
    };

    public WindScenario()
    {
        NumbCurrentScenario = UnityEngine.Random.Range(1, Scenarios.Length);
    }

    public int NumbCurrentScenario { get; set; }

    public int CountTurn { get; private set; }

    public void AddCountTurn()
    {
        CountTurn++;
    }

    public float GetCurrentWind()
    {
        var winds = Scenarios[NumbCurrentScenario];
        return winds[CountTurn % winds.Length];
    }
}
