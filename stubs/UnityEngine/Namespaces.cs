// Stand-in for the UnityEngine.UI and UnityEngine.SceneManagement namespaces: the scripts only name them in
// using lines, so each holds one empty internal marker (a namespace needs a type to exist).
namespace UnityEngine.UI
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.SceneManagement
{
    internal static class NamespaceMarker
    {
    }
}
