// Stand-in for the Splyt analytics SDK: an empty namespace, since the game only names it in a using line.
namespace Splyt
{
}
