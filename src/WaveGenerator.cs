/*
 * One line of the track, built from cubic Bezier nodes. SpawnWave(point, anchor) starts a cycle
 * with a node whose anchor leads out of it (the anchor into it mirrors that one), and
 * SpawnWave(point, anchors) adds a node with its anchors in and out. CreatePathPoint samples the
 * whole chain in world space into Points, and UpdateBrod lays Points into the border line.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaveGenerator : MonoBehaviour
{
    class Node
    {
        public Vector2 point;
        public Vector2 anchorIn;
        public Vector2 anchorOut;
    }

    // Points sampled on each curve between two nodes.
    public int samplesPerCurve = 12;

    private readonly List<Node> nodes = new List<Node>();
    // Index of the first node of each cycle, oldest first.
    private readonly List<int> cycleStarts = new List<int>();
    private Vector2[] points = new Vector2[0];

    public Vector2[] Points
    {
        get { return points; }
        set { points = value; }
    }

    public void SpawnWave(Vector2 point, Vector2 anchor)
    {
        cycleStarts.Add(nodes.Count);
        nodes.Add(new Node { point = point, anchorIn = point * 2 - anchor, anchorOut = anchor });
    }

    public void SpawnWave(Vector2 point, Vector2[] anchors)
    {
        nodes.Add(new Node { point = point, anchorIn = anchors[0], anchorOut = anchors[1] });
    }

    public Vector2[] CreatePathPoint()
    {
        List<Vector2> sampled = new List<Vector2>();
        for (int i = 0; i + 1 < nodes.Count; i++)
        {
            Node a = nodes[i];
            Node b = nodes[i + 1];
            for (int s = 0; s < samplesPerCurve; s++)
            {
                float t = (float)s / samplesPerCurve;
                float u = 1 - t;
                Vector2 local = a.point * (u * u * u) + a.anchorOut * (3 * u * u * t) + b.anchorIn * (3 * u * t * t) + b.point * (t * t * t);
                sampled.Add(transform.TransformPoint(local));
            }
        }
        if (nodes.Count > 0)
        {
            sampled.Add(transform.TransformPoint(nodes[nodes.Count - 1].point));
        }
        points = sampled.ToArray();
        return points;
    }

    public void UpdateBrod()
    {
        Vector3[] line = new Vector3[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            line[i] = points[i];
        }
        GetComponent<LineRenderer>().SetPositions(line);
    }

    public void RemoveTheLastCycle()
    {
        if (cycleStarts.Count < 2)
        {
            return;
        }
        int count = cycleStarts[1];
        nodes.RemoveRange(0, count);
        cycleStarts.RemoveAt(0);
        for (int i = 0; i < cycleStarts.Count; i++)
        {
            cycleStarts[i] -= count;
        }
    }

    /// <summary>
    /// Clears the path and starts it again from the given points, read as a node and its anchor out,
    /// then for each following node its anchor in and its point.
    /// </summary>
    public void RemovePointToReStart(Vector2[] restart)
    {
        nodes.Clear();
        cycleStarts.Clear();
        SpawnWave(restart[0], restart[1]);
        for (int i = 3; i < restart.Length; i += 2)
        {
            nodes.Add(new Node { point = restart[i], anchorIn = restart[i - 1], anchorOut = restart[i] * 2 - restart[i - 1] });
        }
        points = new Vector2[0];
    }
}
