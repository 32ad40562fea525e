// Stand-ins for plug-in namespaces from which src/ takes nothing beyond its using lines (MiniJSON, HOTween, CRI).
// A namespace is only seen from another assembly through a public type in it, hence one empty marker each.
namespace MiniJSON { public static class NamespaceStandIn { } }
namespace Holoville.HOTween { public static class NamespaceStandIn { } }
namespace Holoville.HOTween.Plugins { public static class NamespaceStandIn { } }
namespace Star.CRI { public static class NamespaceStandIn { } }
