// Stand-in for the analytics service's binding: there is no service here, each call is printed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class KontagentBinding
{
    public static void startSession(string apiKey, bool testMode) { Engine.Output("[Analytics] startSession " + apiKey); }
    public static void stopSession() { Engine.Output("[Analytics] stopSession"); }
    public static void sendDeviceInformation(Dictionary<string, string> values) { Engine.Output("[Analytics] sendDeviceInformation"); }
    public static void customEvent(string name, Dictionary<string, string> values)
    {
        Engine.Output("[Analytics] customEvent " + name + " " + string.Join(",", values.Select(p => p.Key + "=" + p.Value)));
    }
}
