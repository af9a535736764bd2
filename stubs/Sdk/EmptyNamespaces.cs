// Stand-ins for namespaces that the game's scripts import but take nothing from: DG.Tweening (DOTween),
// UnityEngine.U2D, UnityEngine.Rendering, UnityEngine.Assertions. (The other imported-only namespaces
// are declared beside their SDK: UnityEngine.SocialPlatforms.GameCenter in Social.cs, SA.Common.Pattern
// in StansAssets.cs.) A namespace exists in a compiled assembly only through a type, so each holds one
// internal marker type; nothing public is declared.
namespace DG.Tweening
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.U2D
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Rendering
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Assertions
{
    internal static class NamespaceMarker
    {
    }
}
