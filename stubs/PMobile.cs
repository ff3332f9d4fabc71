// Stand-in for the PMobile.MultiTouch touch library, which cannot be had: the record of one
// tracked touch, as the touch controls hand it to a tapped element.
namespace PMobile.MultiTouch
{
    public class TouchTracker
    {
    }
}
