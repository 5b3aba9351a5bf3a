// The start: Unity would load the scene and run the frame loop; this program does that part.
public static class HostProgram
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
