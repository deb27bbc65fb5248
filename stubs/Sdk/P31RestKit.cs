// Stand-in for the Prime31 REST kit plug-in: an empty namespace, since the game only names it in a using line.
namespace P31RestKit
{
}
