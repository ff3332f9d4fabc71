namespace TalvaTix.UI
{
    /// <summary>
    /// Loading screen look: the default background, or the opening logo.
    /// </summary>
    public enum LoadingScreenBG
    {
        Default,
        OpeningLogo
    }
}
