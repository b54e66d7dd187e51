/*
 * A component that holds a serializable list whose entries each wrap one path node list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PathForLevel
{
    public PathNodeList pathNodeList;
}

public class EnemyPathInfo : MonoBehaviour
{
    public List<PathForLevel> paths;
}
