// Modes NormalUIController.UpdateGameMode shows: GameMaster's winMode (0 kill target, 1 time limit, 2 free for all),
// 3 when the connection is lost, 4 when the game is over.
public enum GameMode
{
    MP_TDM = 0,
    BT_TDM = 1,
    CLASSIC_SINGLE = 2,
    CONNECT_LOST = 3,
    GAMEEND = 4,
    RACE_SINGLE = 5,
    BT_FFA = 6,
    MP_SD = 7,
}
