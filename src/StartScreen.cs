/// <summary>
/// Main menu; all behavior comes from GameScreen.
/// </summary>
public class StartScreen : GameScreen {
}
