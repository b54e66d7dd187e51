// Values of GameServer.mode (1: single play).
public class GAME_MODE
{
    public const int GM_SINGLE = 1;
}
