// The game's AI namespace; CGameMessages names it in a using line and uses none of its types.
namespace AI
{
}
