namespace TeenPattiUI
{
	/// <summary>
	/// NONE shows only text, YESNO the two buttons, WAIT a loading circle.
	/// </summary>
	public enum MessageBoxType
	{
		NONE,
		YESNO,
		WAIT
	}
}
