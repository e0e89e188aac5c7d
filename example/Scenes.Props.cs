// Scene builders for level props and pedestrians.
using UnityEngine;

public static partial class Scenes
{
    // An object with a trigger box, as the props' colliders are.
    public static GameObject TriggerBox(string name, Vector3 position, Vector3 size, Transform parent = null)
    {
        // The size is given in the box's local units, so a scaled parent also scales the box.
        GameObject go = Make(name, parent);
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        return go;
    }

    // Pedestrian paths under one parent, each with its waypoints container, and the controller.
    public static SmartPedestrianController Pedestrians(GameObject walkerPrefab, params Vector3[][] paths)
    {
        GameObject parent = Make("Pedestrian Paths");
        for (int p = 0; p < paths.Length; p++)
        {
            // Each path is made inactive and placed at its first waypoint, so every path needs at
            // least one point or the index fails.
            GameObject path = Make("Path " + (p + 1), parent.transform, false);
            path.transform.position = paths[p][0];
            SAICWaypointsContainer container = Make("Waypoints", path.transform).AddComponent<SAICWaypointsContainer>();
            foreach (Vector3 point in paths[p])
            {
                GameObject waypoint = Make("Waypoint", container.transform);
                waypoint.transform.position = point;
                // Waypoints are added in the given order, which is the order a path's points are
                // listed in.
                container.waypoints.Add(waypoint.transform);
            }
        }
        // The controller gets the parent of all the paths and the walker as its one pedestrian
        // prefab.
        SmartPedestrianController controller = Make("Pedestrians").AddComponent<SmartPedestrianController>();
        controller.pedestrianParent = parent;
        controller.pedestrianPrefabs.Add(walkerPrefab);
        return controller;
    }

    public static GameObject WalkerPrefab()
    {
        // The walker has an Animator, MoveForward and SmartPedestrian on its root, with a "Body"
        // child.
        return Engine.Prefab("Walker", root =>
        {
            root.AddComponent<Animator>();
            root.AddComponent<MoveForward>();
            root.AddComponent<SmartPedestrian>();
            Make("Body", root.transform);
        });
    }
}
