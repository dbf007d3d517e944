//gems on their way to the crystal: counted once the timer (frames) runs out
public class ToAdd
{
    public string rname;
    public double count;
    public int timer = 30;

    public ToAdd(string name, double amount)
    {
        rname = name;
        count = amount;
    }
}
