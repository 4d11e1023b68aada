/// <summary>
/// Tournament categories in unlock order.
/// </summary>
public enum Category
{
    Low,
    Your,
    High,
    Elit
}
