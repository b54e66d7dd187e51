/*
 * Unity component that logs its GameObject's name at startup and after any message passed in.
 */
using UnityEngine;

public class TestDLL : MonoBehaviour
{
    public int Version = 0;

    private void Start()
    {
        Debug.Log("TestDLL\t\t\t:\t" + name);
    }

    /// <summary>
    /// Empty, but Unity still calls it every frame.
    /// </summary>
    private void Update()
    {
    }

    public void PrintMSG(string msg)
    {
        Debug.Log(msg + "\t\t\t\t" + name);
    }
}
