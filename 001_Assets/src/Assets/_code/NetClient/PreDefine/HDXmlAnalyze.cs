/*
 * Data holders: Tank pairs mesh and skin strings, and AssetVersion adds a version number to an
 * asset path and name.
 */
namespace garvoTia.PreDefine
{
	public class Tank
	{
		public string mesh = string.Empty;
		public string skin = string.Empty;
	}

	public class AssetVersion
	{
		public int version;
		public string assetPath;
		public string assetName;
	}
}
