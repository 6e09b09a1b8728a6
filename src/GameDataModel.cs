/*
 * Root object saved as JSON, holding the level list, the world list and the settings.
 */
using System.Collections.Generic;

public class GameDataModel  {

     
    public List<WorldModel>  worlds;
    public List<LevelModel>  levels;
    public SettingsModel  settings;

}
