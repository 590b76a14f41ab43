/*
 * The two answers a YESNO message box can give: YES or NO.
 */
namespace TeenPattiUI
{
	public enum MessageBoxResult
	{
		YES,
		NO
	}
}
