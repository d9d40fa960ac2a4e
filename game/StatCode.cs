/// <summary>
/// Operation codes of the statistics uploads (AppUtils.Upload101*).
/// </summary>
public class StatCode
{
    /// <summary>
    /// Being const, each value is copied into its callers at compile time, so changing one reaches
    /// other assemblies only after they are rebuilt.
    /// </summary>
    public const string CHICKEN_PAY_CLICK = "chicken_pay_click";
    public const string CHICKEN_PAY_BUY = "chicken_pay_buy";
    public const string QUEST_BEGIN = "chicken_quest_begin";
    public const string QUEST_COMPLETE_SCORE = "chicken_quest_complete_score";
    public const string QUEST_COMPLETE_STAR = "chicken_quest_complete_star";
    public const string QUEST_COMPLETE_TIME = "chicken_quest_complete_time";
    public const string QUEST_FAIL = "chicken_quest_fail";
    public const string SURVIVAL_BEGIN = "chicken_survival_begin";
    public const string SURVIVAL_SCORE = "chicken_survival_score";
}
