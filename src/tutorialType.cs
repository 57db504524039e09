/// <summary>
/// チュートリアルの段階
/// </summary>
public enum tutorialType
{
    buyItem,
    noGohan,
    endTutorial,
    finishFirstStory,
}
