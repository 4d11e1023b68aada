/// <summary>
/// Battle kinds AI, Bot and PvP, numbered 0, 1 and 2 in declared order.
/// </summary>
public enum BattleType
{
    AI,
    Bot,
    PvP
}
