// Stand-in for the engine's random number generator: the game names it (a using alias) and calls nothing on it.
namespace kairo.dx
{
	public class Random
	{
	}
}
