public enum ScreenType
{
    Main,
    Game,
    GameOver,
    CommanderPage
}
