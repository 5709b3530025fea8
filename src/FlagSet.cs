/// <summary>
/// Holds up to 32 on/off flags as the bits of one unsigned integer; flag(pos) builds the mask 1
/// &lt;&lt; pos, so flag(3) is 8, and enable, disable and check combine masks using OR, AND with
/// the complement, and AND.
/// </summary>
public class FlagSet
{
    private uint var = 0;

    public FlagSet()
    {

    }

    public uint value
    {
        get
        {
            return var;
        }
    }

    public void enable(uint flag)
    {
        var = var | flag;
    }

    public void disable(uint flag)
    {
        flag = ~flag;
        var = var & flag;
    }

    public void enableExclusive(uint flag)
    {
        disableAll();
        var = var | flag;
    }

    public void disableExclusive(uint flag)
    {
        disableAll();
        flag = ~flag;
        var = var & flag;
    }

    public bool check(uint flag)
    {
        if ((var & flag) == 0)
            return false;
        else
            return true;
    }

    public void disableAll()
    {
        var = 0;
    }

    public static uint flag(int pos)
    {
        return (uint)(1 << pos);
    }
}
