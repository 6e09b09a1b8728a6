/// <summary>
/// Names of the scenes loaded by name. Levels load as "level" followed by their number.
/// </summary>
public enum Scenes {

    MainMenu,
    SelectLevel,
    Options,
    Info
}
