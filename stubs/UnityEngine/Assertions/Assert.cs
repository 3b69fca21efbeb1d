// Stand-in for UnityEngine.Assertions (Unity engine): the namespace only, which RealDragon.cs imports.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}
