/// <summary>
/// Formats log messages with the tag of their category.
/// </summary>
public static class LogText
{
    /// <summary>
    /// Each formatter prefixes a fixed tag and a space; a null message yields just the tag.
    /// </summary>
    public static string System(string message) => "[SYSTEM] " + message;

    /// <summary>
    /// critical only changes the tag, so SystemError("x", true) gives "[SYSTEM ERROR!!] x".
    /// </summary>
    public static string SystemError(string message, bool critical = false) => (critical ? "[SYSTEM ERROR!!] " : "[SYSTEM ERROR] ") + message;

    public static string UIEvent(string message) => "[UI] " + message;

    public static string Gameplay(string message) => "[GAMEPLAY] " + message;

    public static string SaveSystem(string message) => "[SAVE] " + message;

    public static string AI(string message) => "[AI] " + message;
}
