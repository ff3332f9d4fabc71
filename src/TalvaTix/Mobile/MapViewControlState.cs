namespace TalvaTix.Mobile
{
    /// <summary>
    /// Stand-in for the map view's touch pan/pinch handling: only its mode switch is kept here.
    /// </summary>
    public class MapViewControlState
    {
        /// <summary>
        /// New or old pan/pinch handling.
        /// </summary>
        public static bool useNewPanPinch = true;
    }
}
