/// <summary>
/// The host's golden finger message: arg1 is the value, extra says what it sets.
/// </summary>
public enum GoldenFingerCode
{
    SET_BALANCE = GameConstants.MSG_HANDLE_GOLDEN_FINGER_TO_UNITY
}
