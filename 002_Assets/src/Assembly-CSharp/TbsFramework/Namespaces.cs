// Namespaces of the framework that the game's files import but take no type from.

namespace TbsFramework.UI
{
}

namespace TbsFramework.UI.Tooltips
{
}

namespace TbsFramework.UI.HUD
{
}

namespace TbsFramework.UI.HUDs
{
}

namespace TbsFramework.UI.Windows
{
}

namespace TbsFramework.Grid.GridEvents
{
}

namespace TbsFramework.Grid.Highliting.Highlighters
{
}

namespace TbsFramework.Cells.Interfaces
{
}

namespace TbsFramework.Cells.Effects
{
}

namespace TbsFramework.Players.AI
{
}

namespace TbsFramework.Layout
{
}

namespace TbsFramework.Layouts
{
}

namespace TbsFramework.AttackLines
{
}

namespace TbsFramework.UnitSkills
{
}

namespace TbsFramework.Gameplay
{
}

namespace TbsFramework.Audio
{
}

namespace TbsFramework.Cards
{
    // the card kinds as the status effects name them (TbsFramework.Cards.CardType.ATTACK)
    public static class CardType
    {
        public const Card.CardType ATTACK = Card.CardType.ATTACK;
    }
}
