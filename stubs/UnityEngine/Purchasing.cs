// Stand-in for Unity IAP (UnityEngine.Purchasing): the scripts only name the namespace and call
// nothing in it; a namespace is seen by the compiler only with a type in it.
namespace UnityEngine.Purchasing
{
    internal static class Namespace { }
}
