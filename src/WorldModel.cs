/// <summary>
/// Saved world entry with a name and a lock flag, stored with the progress.
/// </summary>
public class WorldModel  {

    public string name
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
