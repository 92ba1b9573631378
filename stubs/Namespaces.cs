// Stand-in for outside namespaces the game's files import but never use (pathfinding, engine utility and
// protocol libraries). A namespace reaches another assembly only through a type in it, so each holds one
// empty internal marker class.
namespace Pathfinding { internal static class Marker { } }
namespace Engine.Utility { internal static class Marker { } }
namespace Protocol { internal static class Marker { } }
namespace AttributeValue { internal static class Marker { } }
namespace ActionValue { internal static class Marker { } }
namespace FastBuf { internal static class Marker { } }
namespace GpbProtocol { internal static class Marker { } }
