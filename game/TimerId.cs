/// <summary>
/// Timer ids; Timer sends every one to all components of its object, so each must differ.
/// </summary>
public enum TimerId
{
    KGotoMenu,
    KSwitchBackground,
    KMatchComplete,
    KMatchCompleteAudio,
    KMatchCompleteVideo,
    KMatchCompleteScoreAnim,
    KMatchCompleteGameCenter,
    KMatchInfoReadyCountDown,
    KShowFullscreenAd,
    KFallCliffDeath,
    KAutoRunNoFallBoost,
    KAutoRunNoFallBoostRestoreJump
}
