/*
 * Marker component for a xeno cookie; XenoCookies collects these by type.
 */
namespace TalvaTix
{
    public class XenoCookie : ExtendedBehavior { }
}
