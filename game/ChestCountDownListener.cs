/// <summary>
/// Told by a chest countdown of the seconds left on each tick and when it ends.
/// </summary>
public interface ChestCountDownListener
{
    void OnTimeChange(long totalSecondsLeft);

    void OnTimeReachEnd();
}
