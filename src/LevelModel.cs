/// <summary>
/// Saved progress for one level: its number, its star rating and its lock flag.
/// </summary>
public class LevelModel  {

    public int level
    {
        get;
        set;
    }

    public int rating
    {
        get;
        set;
    }

    public bool locked
    {
        get;
        set;
    }

}
