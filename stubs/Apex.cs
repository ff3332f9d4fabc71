// Stand-in for Apex Utility AI and Apex Load Balancing: the types the game names, as plain
// components and interfaces. No AI runs here.
namespace Apex.AI
{
    public interface IAIContext
    {
    }

    public interface IAction
    {
    }
}

namespace Apex.AI.Components
{
    public class UtilityAIComponent : UnityEngine.MonoBehaviour
    {
    }
}

namespace Apex.LoadBalancing
{
    public class LoadBalancerComponent : UnityEngine.MonoBehaviour
    {
    }
}
