// The game's PVP_GAMESTATE, missing from the source and written from its callers: the PVP battle's state
// (PVP_GameInterface.gameState).
public enum PVP_GAMESTATE
{
    loading,
    ready,
    game,
    win,
    lose,
    draw
}
