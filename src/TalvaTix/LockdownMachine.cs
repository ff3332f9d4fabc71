/*
 * A lockdown machine with no behaviour beyond ExtendedBehavior's one-time initialization.
 */
namespace TalvaTix
{
    public class LockdownMachine : ExtendedBehavior { }
}
