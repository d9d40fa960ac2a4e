/// <summary>
/// Messages sent to the host (GameConstants' MSG_* values).
/// </summary>
public enum HostMessageCode
{
    SHOW_GOLDEN_FINGER = GameConstants.MSG_SHOW_GOLDEN_FINGER_VIA_UNITY,
    QUIT_GAME = GameConstants.MSG_EXIT_GAME_VIA_UNITY,
    CHECK_UPDATE = GameConstants.MSG_START_CHECK_UPDATE_FROM_UNITY,
    OPEN_URL = 4106
}
