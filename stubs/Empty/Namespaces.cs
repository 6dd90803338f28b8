// Stand-ins for packages the scripts import but call nothing from: ArabicSupport, TinyHelpers.DG,
// TinyHelpers.Extensions and UnityStandardAssets.ImageEffects.
namespace ArabicSupport { internal static class Namespace { } }
namespace TinyHelpers.DG { internal static class Namespace { } }
namespace TinyHelpers.Extensions { internal static class Namespace { } }
namespace UnityStandardAssets.ImageEffects { internal static class Namespace { } }
