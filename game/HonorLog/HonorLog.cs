// The game's logging namespace; CGameMessages names it in a using line and logs through CIdolDebug.
namespace HonorLog
{
}
