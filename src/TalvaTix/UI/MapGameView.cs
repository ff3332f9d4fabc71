namespace TalvaTix.UI
{
    /// <summary>
    /// The map view; Flipped when the map is shown turned by 180 degrees.
    /// </summary>
    public class MapGameView : GameView
    {
        public bool Flipped;
    }
}
