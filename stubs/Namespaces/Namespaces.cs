// Stand-in for the namespaces ExtraCoroutine and UIPixelPerfectTool that src/ files import but take nothing from.
// A namespace shows across assemblies only through a type in it, hence the empty internal marker classes.
namespace ExtraCoroutine { internal static class Marker { } }
namespace UIPixelPerfectTool { internal static class Marker { } }
