// The host's part for the road rules: the rule objects a level's scene holds, each a trigger box
// across the road. The road runs along z from the car's start (the origin).
using UnityEngine;

public static partial class Scenes
{
    // A rule's trigger box, `depth` long on the road, centred at `at`.
    public static T RuleTrigger<T>(string name, Vector3 at, float depth = 2f, Transform parent = null) where T : Component
    {
        return TriggerBox(name, at, new Vector3(8, 4, depth), parent).AddComponent<T>();
    }

    public static Vector3 Ahead(float distance) { return new Vector3(0, 0, distance); }

    // A stop sign: the stop zone (12 m) and its stopper, the sign's line, at the zone's far end;
    // returns the stopper. StopSign1's zone takes its first child as the stopper, StopSign's is myChild.
    public static GameObject StopSign(float distance, bool plain = false)
    {
        if (plain)
        {
            StopSign zone = RuleTrigger<StopSign>("Stop Zone", Ahead(distance), 12);
            zone.myChild = RuleTrigger<StopSign>("Stopper", Ahead(distance + 5.5f), 1, zone.transform).transform;
            zone.myChild.GetComponent<StopSign>().isStopper = true;
            return zone.myChild.gameObject;
        }
        StopSign1 zone1 = RuleTrigger<StopSign1>("Stop Zone", Ahead(distance), 12);
        StopSign1 stopper = RuleTrigger<StopSign1>("Stopper", Ahead(distance + 5.5f), 1, zone1.transform);
        stopper.isStopper = true;
        return stopper.gameObject;
    }

    // A one-way street: the sign's trigger and its entry part (isTrigger) that a car going the
    // right way passes first; `wrongEnd` puts the entry part beyond the sign, as seen from the start.
    public static OneWay OneWaySign(float distance, bool wrongEnd)
    {
        OneWay sign = RuleTrigger<OneWay>("One Way", Ahead(distance));
        RuleTrigger<OneWay>("One Way Entry", Ahead(distance + (wrongEnd ? 3 : -3)), 4, sign.transform).isTrigger = true;
        return sign;
    }

    // A traffic light's stop line; with `detector`, a trigger 10 m before it that turns it red.
    public static TrafficDetector TrafficLight(float distance, bool detector)
    {
        TrafficDetector light = RuleTrigger<TrafficDetector>("Traffic Light", Ahead(distance));
        if (detector)
        {
            TrafficDetector detect = RuleTrigger<TrafficDetector>("Red Light Detector", Ahead(distance - 10));
            detect.detect = true;
            detect.detector = light.gameObject;
        }
        return light;
    }

    // A restricted area with one related object (a barrier) that it hides.
    public static RestrictedArea RestrictedArea(float distance, string msg)
    {
        RestrictedArea area = RuleTrigger<RestrictedArea>("Restricted Area", Ahead(distance));
        area.msg = msg;
        area.relatedObj = new[] { Make("Barrier") };
        return area;
    }
}
