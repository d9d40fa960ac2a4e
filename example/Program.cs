// The start: plays the Unity player's part (filled in with the engine stand-in).
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
