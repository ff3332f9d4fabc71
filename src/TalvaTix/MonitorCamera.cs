/*
 * An ExtendedBehavior subclass with no members of its own; MonitorSystem collects every instance
 * it finds.
 */
namespace TalvaTix
{
    public class MonitorCamera : ExtendedBehavior { }
}
