// The domino-tile game namespace that the Gaple card handler imports; it holds nothing yet.
namespace games.gameJong
{
}
