/// <summary>
/// Global debug switches.
/// </summary>
public static class MendelDebug
{
    /// <summary>
    /// Gates the verbose AI logs.
    /// </summary>
    public static bool DoHeavyLogging = false;
}
