using System;
using System.Collections.Generic;

/// <summary>
/// Named events shared across scripts; Cleanup drops every listener before a scene change.
/// </summary>
public static class Messenger
{
    private static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void Cleanup()
    {
        eventTable.Clear();
    }
}
