// The game's GAMESTATE, missing from the source and written from its callers: the story / dragon battle's
// state (GameInterface.gameState). load is 0: CharacterData and PlayerHealer test `!= 0` / `!= default`
// where Player_Castle tests `!= GAMESTATE.load`.
public enum GAMESTATE
{
    load,
    loading,
    ready,
    game,
    win,
    lose,
    dragonEnd
}
