// Stand-in for the Bugly crash-report SDK's BuglyAgent: no reports are sent; it only remembers the
// app id it was given and whether the exception handler was turned on.
public class BuglyAgent
{
	public static string appId;
	public static bool exceptionHandlerEnabled;

	public static void InitWithAppId(string id)
	{
		appId = id;
	}

	public static void EnableExceptionHandler()
	{
		exceptionHandlerEnabled = true;
	}
}
