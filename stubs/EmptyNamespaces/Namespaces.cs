// Plain stand-ins for namespaces that project files import but never use (DOTween, I2 Localization, NodeCanvas, Devion Games,
// EasyButtons and other assets): each is declared empty so the imports resolve; nothing of them is called.
namespace DG.Tweening
{
}

namespace DG.Tweening.Core.Easing
{
}

namespace I2.Loc
{
}

namespace NodeCanvas.Framework
{
}

namespace DevionGames
{
}

namespace EasyButtons
{
}

namespace TDTK
{
}

namespace CodeControl
{
}

namespace Utils.ObjectPool
{
}

namespace Subtegral.DialogueSystem.DataContainers
{
}

namespace Ralsatix.Scripts.UI.Elements
{
}

namespace DRADEVO.Utilities.Unity
{
}

namespace DRADEVO.Utilities.General
{
    // Imported with `using static`, which needs a class; none of its members are used.
    public static class Helpers
    {
    }
}

namespace UnityEngine.AI
{
}

namespace UnityEngine.Assertions
{
}
