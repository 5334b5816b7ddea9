/// <summary>
/// Creates one shared, stateless instance lazily on first read of main.
/// </summary>
public class Context
{
	private static Context instance;

	public static Context main
	{
		get
		{
			if (instance == null)
			{
				instance = new Context();
			}
			return instance;
		}
	}
}
