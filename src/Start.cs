/// <summary>
/// The compiled program has no Main of its own; this start runs it.
/// </summary>
internal static class Start
{
	private static void Main()
	{
		_SmallBasicProgram._Main();
	}
}
