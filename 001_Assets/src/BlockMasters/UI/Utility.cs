using UnityEngine;
using System.Globalization;

public class Utility
{
	// "X 3" for a stack of items, nothing for none
	public static string numberToString(int num)
	{
		if (num <= 0) return string.Empty;
		return "X " + num.ToString();
	}

	// days left of an item: "3 Days", under a day "hh:mm:ss", negative = no limit
	public static string timeToString(float days)
	{
		if (days < 0.0f) return "No Limit";
		if (days >= 1.0f) return ((int)days).ToString() + (days >= 2.0f ? " Days" : " Day");

		int secs = (int)(days * 86400.0f);
		return string.Format("{0:00}:{1:00}:{2:00}", secs / 3600, secs / 60 % 60, secs % 60);
	}

	// the colour field of a formatted message: hex "RRGGBB" or "RRGGBBAA" (NGUI's colour code), '#' allowed
	public static Color strToColor(string str)
	{
		string s = str.Trim().TrimStart('#');
		int r = int.Parse(s.Substring(0, 2), NumberStyles.HexNumber);
		int g = int.Parse(s.Substring(2, 2), NumberStyles.HexNumber);
		int b = int.Parse(s.Substring(4, 2), NumberStyles.HexNumber);
		int a = s.Length >= 8 ? int.Parse(s.Substring(6, 2), NumberStyles.HexNumber) : 255;
		return new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
	}
}
