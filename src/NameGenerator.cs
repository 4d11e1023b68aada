public static class NameGenerator
{
    public static string GetBotName()
    {
        return GameConstants.BOT_NAMES[UnityEngine.Random.Range(0, GameConstants.BOT_NAMES.Length)];
    }

    /// <summary>
    /// A guest's generated name, such as "Archer4821". It must not contain "Guest", or the login
    /// popup keeps it out of the profile.
    /// </summary>
    public static string GetRandomName()
    {
        return "Archer" + UnityEngine.Random.Range(1000, 10000);
    }
}
