/*
 * Turns a chain of node objects into one walk that is driven by a single progress value from 0 to
 * 1. Each node's position is read live from its transform, and each segment gets a share of the
 * progress in proportion to its length.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class Action
{
    public List<GameObject> nodes;
    [Range(0f, 1f)] public float p;
    public List<float> dists = new List<float>();

    public Action(List<GameObject> nodes)
    {
        this.nodes = nodes;
        CalcDistance();
    }
    public float Distance => CalcDistance();
    private float CalcDistance()
    {
        // Each entry of dists is the path length from the first node to that node. For example,
        // nodes at x = 0, 3 and 7 give dists [0, 3, 7] and a total of 7.
        dists.Clear();
        if (nodes == null || nodes.Count == 0) return 0;
        var sum = 0f;
        for (var i = 0; i < nodes.Count - 1; i++)
        {
            dists.Add(sum);
            sum += (nodes[i].transform.position - nodes[i + 1].transform.position).magnitude;
        }
        dists.Add(sum);
        return sum;
    }

    public Vector3 GetPos(float progress)
    {
        if (nodes == null || nodes.Count == 0) return Vector3.zero;
        if (progress <= 0 || nodes.Count == 1) return nodes[0].transform.position;
        if (progress >= 1) return nodes[nodes.Count - 1].transform.position;

        // Reading Distance rebuilds dists, so the lookup below uses the nodes' current positions.
        var dist = Distance;
        var numberOfNode = 0;
        // This finds the segment whose end fraction first exceeds progress. With dists [0, 3, 7]
        // and progress 0.5, 3/7 ≈ 0.43 is not above it, but 7/7 is, so the segment is node 1 to
        // node 2. final = (0.5 − 0.4286) / (1 − 0.4286) = 0.125.
        for (var i = 1; i < nodes.Count; i++)
        {
            if (progress < (dists[i] / dist))
            {
                numberOfNode = i - 1;
                break;
            }
        }
        float d1 = dists[numberOfNode] / dist;
        float d2 = dists[numberOfNode + 1] / dist;
        float final = (progress - d1) / (d2 - d1);
        return Vector3.Lerp(nodes[numberOfNode].transform.position, nodes[numberOfNode + 1].transform.position, final);
    }
}
