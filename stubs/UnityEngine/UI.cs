// Stand-in for Unity's engine: the UnityEngine.UI namespace, which two scripts import and none of whose types they use.
namespace UnityEngine.UI
{
    /// <summary>Only here so that the namespace exists.</summary>
    public static class NamespaceMarker { }
}
