/// <summary>
/// Slot state; life and maxLife start at -1, all others at zero or false.
/// </summary>
public class Slot
{
    public int tmpl = 0;
    public int num = 0;
    public bool used = false;
    public float timer = 0;
    public float life = -1;
    public float maxLife = -1;
};
