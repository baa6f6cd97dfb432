// Stand-ins for outside libraries that src/ names in using directives and uses nothing from: FullSerializer,
// ForestOfChaosLib, SimpleJSON, SimpleFileBrowser, paulstoolkit.iosiap, strange.extensions.mediation.impl, Good.Json,
// DoozyUI, UnityEngine.UI.Extensions. A namespace exists for another assembly only when a type is in it.
namespace FullSerializer { internal static class Placeholder { } }
namespace ForestOfChaosLib { internal static class Placeholder { } }
namespace SimpleJSON { internal static class Placeholder { } }
namespace SimpleFileBrowser { internal static class Placeholder { } }
namespace paulstoolkit.iosiap { internal static class Placeholder { } }
namespace strange.extensions.mediation.impl { internal static class Placeholder { } }
namespace Good.Json { internal static class Placeholder { } }
namespace DoozyUI { internal static class Placeholder { } }
namespace UnityEngine.UI.Extensions { internal static class Placeholder { } }
