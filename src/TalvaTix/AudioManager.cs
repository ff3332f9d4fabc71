namespace TalvaTix
{
    /// <summary>
    /// The tool of the AUDIO_SCENE.
    /// </summary>
    public class AudioManager : ExtendedBehavior
    {
    }
}
