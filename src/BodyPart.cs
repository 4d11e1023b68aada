/// <summary>
/// Body parts Head, Corpus and Legs, numbered 0, 1 and 2 in declared order.
/// </summary>
public enum BodyPart
{
    Head,
    Corpus,
    Legs
}
