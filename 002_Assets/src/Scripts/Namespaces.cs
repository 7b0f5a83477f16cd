// Namespaces of the game that some files import but take no type from.

namespace DefaultNamespace
{
}

namespace GameEvents
{
}

namespace Deck
{
}

namespace UserInput
{
}
