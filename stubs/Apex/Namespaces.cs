// Plain stand-in for namespaces of the Apex Path/Steering library that the project's scripts import but take nothing from: one empty declaration each.
namespace Apex.WorldBuilding
{
}

namespace Apex.Steering.Behaviors
{
}

namespace Apex.Workflows
{
}

namespace Apex.StateMachines
{
}

namespace Apex.ValueProviders
{
}

namespace Apex.GameState
{
}

namespace Apex.Extensions
{
}

namespace Apex.Units.Strategic
{
}
