/*
 * Plain data record for one item: template id, text fields, and a type that defaults to "none".
 */
namespace garvoTia.PreDefine
{
	public class Prop
	{
		public int tmpl;
		public string name = string.Empty;
		public string desc = string.Empty;
		public string icon = string.Empty;
		public string model = string.Empty;
		public string btn = string.Empty;
		public string type = "none";
	}
}
