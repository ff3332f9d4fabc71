namespace TalvaTix.Mobile
{
    /// <summary>
    /// Touch handling mode of the map view.
    /// </summary>
    public class MapViewControlState
    {
        /// <summary>
        /// New or old pan/pinch handling.
        /// </summary>
        public static bool useNewPanPinch = true;
    }
}
