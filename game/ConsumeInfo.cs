/// <summary>
/// What a spending of coins, gems or lives is for: code tells the purposes of one caller apart,
/// extra carries the caller's own data back to its result handler.
/// </summary>
public class ConsumeInfo
{
    public int code;
    public object extra;
}
