// The game's Idol namespace, named in a using line by CLiveEventManager; it holds no type the build needs.
namespace Idol
{
}
