/*
 * A component whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class LevelEnemyPos : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
