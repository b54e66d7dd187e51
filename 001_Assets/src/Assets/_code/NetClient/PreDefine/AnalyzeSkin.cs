/*
 * Plain data record pairing an integer template id with skin and font strings.
 */
namespace garvoTia.PreDefine
{
	public class SkinFont
	{
		public int tmpl;
		public string skin = string.Empty;
		public string font = string.Empty;
	}
}
