/// <summary>
/// Two outcomes; Success comes first, so an unset field of this type reads as Success.
/// </summary>
public enum VideoResult
{
    Success,
    Failed
}
