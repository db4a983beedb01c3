// Scene 1, "Main scene": the design scene's objects.
public static class DesignScene
{
    public static void Build()
    {
    }
}
