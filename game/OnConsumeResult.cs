/// <summary>
/// Callback type that takes one ConsumeResult and returns nothing.
/// </summary>
public delegate void OnConsumeResult(ConsumeResult result);
