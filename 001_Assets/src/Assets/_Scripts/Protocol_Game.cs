// Game modes FPSNormalUI.UpdateGameMode shows (2 when a game starts, 4 when it is over) and the sniper weapon.
public class Protocol_Game
{
    public const int S2C_GAMEMODE_NOT_START = 0;
    public const int S2C_GAMEMODE_TDM = 1;
    public const int S2C_GAMEMODE_DM = 2;
    public const int S2C_GAMEMODE_NETWORK_BROKEN = 3;
    public const int S2C_GAMEMODE_NETWORK_ENDED = 4;
    public const int S2C_GAMEMODE_CTF = 5;

    public const int WEAPON_SNIPER = 4004;
}
