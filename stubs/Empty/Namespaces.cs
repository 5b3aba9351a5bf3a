// Stand-ins for namespaces of outside libraries that the game's scripts import but never use
// (DOTween, Anti-Cheat Toolkit, Mad2D, ClassLibraryMAD, Chronoscope). A namespace needs a type to exist.
namespace DG.Tweening { internal class Placeholder { } }
namespace CodeStage.AntiCheat.ObscuredTypes { internal class Placeholder { } }
namespace Mad2D { internal class Placeholder { } }
namespace ClassLibraryMAD { internal class Placeholder { } }
namespace Chronoscope { internal class Placeholder { } }
