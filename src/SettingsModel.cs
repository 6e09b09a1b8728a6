/// <summary>
/// Saved player settings: the best score plus the music, sound and vibration toggles.
/// </summary>
public class SettingsModel  {

    public int  best;
    public bool sound;
    public bool music;
    public bool vibration;
}
