/*
 * Static wrappers that pass an event name, with or without string parameters, straight to
 * Prime31's Flurry logging.
 */
using System.Collections.Generic;
using Prime31;

public static class FlurryHelper
{
    public static void LogEvent(string eventName)
    {
        FlurryAnalytics.logEvent(eventName);
    }

    public static void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
        FlurryAnalytics.logEvent(eventName, parameters);
    }
}
