/*
 * An ExtendedBehavior subclass that adds no members or behaviour of its own.
 */
namespace TalvaTix
{
    public class PortableMonitor : ExtendedBehavior { }
}
