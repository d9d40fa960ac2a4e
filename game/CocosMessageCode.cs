/// <summary>
/// Results the host sends back to the game.
/// </summary>
public enum CocosMessageCode
{
    NOTIFY_CHECK_UPDATE_RESULT = GameConstants.MSG_ON_CHECK_UPDATE_TO_UNITY
}
