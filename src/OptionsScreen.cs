/// <summary>
/// Options menu; all behavior comes from GameScreen.
/// </summary>
public class OptionsScreen : GameScreen {
}
