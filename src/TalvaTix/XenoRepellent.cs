/*
 * Marker component for a xeno repellent; XenoCookies collects these by type.
 */
namespace TalvaTix
{
    public class XenoRepellent : ExtendedBehavior { }
}
