// A repeatable generator: the same day and seed give the same numbers, so a day has one cave.
public class Randomish
{
	public static int seed_date;

	System.Random rnd;

	public Randomish(int seed)
	{
		rnd = new System.Random(seed_date * 16 + seed);
	}

	public static void UpdateSeedDate()
	{
		var d = System.DateTime.Today;
		seed_date = d.Year * 10000 + d.Month * 100 + d.Day;
	}

	public int next_i(int min, int max)
	{
		return rnd.Next(min, max);
	}

	public float next_x(float min, float max)
	{
		return min + (float)rnd.NextDouble() * (max - min);
	}
}
