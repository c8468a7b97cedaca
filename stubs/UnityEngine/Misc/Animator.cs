// Stand-in for the Unity engine (UnityEngine.Animator): only enabled (from Behaviour) is used; nothing animates.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
    }
}
