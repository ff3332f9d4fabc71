/*
 * An empty ExtendedBehavior subclass that adds no behavior of its own.
 */
using ExtensionMethods;
using UnityEngine;

namespace TalvaTix
{
    public class PoweredDevice : ExtendedBehavior
    {

    }
}
