// Stand-in for the TMPro and DG.Tweening namespaces (TextMesh Pro and DOTween are not to be had).
// The game's scripts only import them and use nothing from them. A namespace reaches another
// assembly only through a type it holds, so each keeps one internal placeholder.
namespace TMPro
{
    internal static class Placeholder { }
}

namespace DG.Tweening
{
    internal static class Placeholder { }
}
