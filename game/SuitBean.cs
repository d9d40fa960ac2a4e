/// <summary>
/// One sheet row for a suit: the chicken name and its parsed picture names.
/// </summary>
public class SuitBean
{
    public SuitBean()
    {
    }

    public string[] picName
    {
        get;
        set;
    }

    public string name;
	
}
