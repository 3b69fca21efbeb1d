// Stand-in for UnityEngine.AI.NavMeshAgent (Unity engine), written for the game's scripts: only switched by `enabled`.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { }
}
