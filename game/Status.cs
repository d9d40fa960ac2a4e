/// <summary>
/// GameLogic's match state. Show is MainMenu as DialogManager names it. MainMenu and Renew sort
/// below Start, because scoring runs only from Start upwards.
/// </summary>
public enum Status
{
    None = 0,
    Idle = 1,
    MainMenu = 2,
    Show = MainMenu,
    Renew = 3,
    Start = 4,
    Pause = 5,
    Complete = 6
}
