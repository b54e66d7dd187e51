/// <summary>
/// Holds an item's five value fields; the constructor taking an Item copies each one into a new
/// instance.
/// </summary>
public class Item
{
    public int id = 0; //物品ID
    public int tmpl = 0; //物品模板ID
    public int num = 0; //物品数量
    public float day = 0; //时效
    public int money = 0; //金钱
    public Item(Item m)
    {
        id = m.id;
        tmpl = m.tmpl;
        num = m.num;
        day = m.day;
        money = m.money;
    }
    public Item()
    {

    }
};
