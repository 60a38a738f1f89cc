// Starts the game as a player would and runs the commands given (see README).
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Launch();
        Host.Run(args);
    }
}
