/// <summary>
/// Named events shared across scripts; Cleanup drops every listener before a scene change. Nothing
/// here adds a listener, so there is none to drop.
/// </summary>
public static class Messenger
{
    public static void Cleanup()
    {
    }
}
