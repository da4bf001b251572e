// The game's GameStructBase namespace, missing from the source: Cross_TitleManager has
// `using GameStructBase;` but uses nothing from it, so the namespace is declared empty.
namespace GameStructBase
{
}
