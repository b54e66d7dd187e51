// Layers of the two teams' players.
public enum GameLayer
{
    RED_PLAYER = 8,
    BLUE_PLAYER = 9,
}
