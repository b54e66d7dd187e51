/// <summary>
/// Holds a room's id, player count, maximum, mode and map; the constructor taking a Room copies all
/// five values.
/// </summary>
public class Room
{
    public int id = 0; //房间ID
    public int plyNum = 0; //人数
    public int maxNum = 0; //最大人数
    public int mode = 0; //游戏模式
    public int map = 0; //地图

    public Room(Room r)
    {
        id = r.id;
        plyNum = r.plyNum;
        maxNum = r.maxNum;
        mode = r.mode;
        map = r.map;
    }
    public Room()
    {

    }
};
