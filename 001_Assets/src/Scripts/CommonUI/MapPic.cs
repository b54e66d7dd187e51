/*
 * Serializable map description holding an icon texture and two strings.
 */
using UnityEngine;

[System.Serializable]
public class MapDesc
{
	public Texture icon;
	public string name;
	public string str;
}
