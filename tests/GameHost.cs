using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;

/// <summary>
/// Runs the game through host/ as a user would, in a fresh load of its assemblies, so each test
/// starts the game anew. Stand-in settings are reached by name, as only a test may set them.
/// </summary>
sealed class GameHost
{
	sealed class Fresh : AssemblyLoadContext
	{
		public Fresh() : base(true) { }

		protected override Assembly Load(AssemblyName name)
		{
			string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			bool own = name.Name == "Host" || name.Name == "Assembly-CSharp" || name.Name == "Stubs";
			return own && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
		}
	}

	readonly Fresh context = new Fresh();
	readonly StringBuilder log = new StringBuilder();
	readonly object session;
	readonly MethodInfo run;

	public GameHost()
	{
		Type type = context.LoadFromAssemblyName(new AssemblyName("Host")).GetType("Host.Session");
		session = Activator.CreateInstance(type, (Action<string>)(line => log.AppendLine(line)));
		run = type.GetMethod("Run");
	}

	/// <summary>
	/// Runs the commands; returns what they printed.
	/// </summary>
	public string Do(params string[] commands)
	{
		int start = log.Length;
		foreach (string c in commands) run.Invoke(session, new object[] { c });
		return log.ToString(start, log.Length - start);
	}

	public string Screen() { return Do("screen"); }

	public Type Type(string name)
	{
		foreach (Assembly a in context.Assemblies)
			if (a.GetType(name) != null) return a.GetType(name);
		throw new ArgumentException(name);
	}

	public void SetStatic(string type, string field, object value)
	{
		Type(type).GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
	}

	public dynamic Call(string type, string method, params object[] args)
	{
		return Type(type).GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args);
	}

	public dynamic Static(string type, string property)
	{
		return Type(type).GetProperty(property).GetValue(null);
	}

	/// <summary>
	/// Another user joins the room straight through the stand-in server; returns the connection.
	/// </summary>
	public dynamic JoinAs(string user, string roomId)
	{
		object client = Activator.CreateInstance(Type("PlayerIOClient.Client"), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { user }, null);
		return Call("PlayerIOClient.Server", "Join", client, roomId, null);
	}

	/// <summary>
	/// The local player's row in the stand-in server's PlayerObjects.
	/// </summary>
	public dynamic Profile()
	{
		string id = Static("PlayerProfile", "UniqueId");
		return Call("PlayerIOClient.Server", "Row", "PlayerObjects", id.StartsWith("guest") ? "simple" + id : id);
	}

	/// <summary>
	/// A new guest ("guest3") at a new table of the given kind, with the server's boot round ready.
	/// </summary>
	public void AtTable(string findButton = "Canvas/Menu/FindGame")
	{
		NewGuest();
		Do("tap Canvas/DailyRewardPanel/Close", "tap " + findButton, "wait 2");
	}

	/// <summary>
	/// Signs a new guest up from the start and waits for the main menu.
	/// </summary>
	public string NewGuest(string nickname = "Priya", int avatar = 3)
	{
		return Do("wait 3", "tap Canvas/Buttons/GuestButton", "type Canvas/LoginPanel/Nickname " + nickname,
			"tap Canvas/LoginPanel/Avatars/Avatar" + avatar, "tap Canvas/LoginPanel/Register", "wait 4");
	}
}
