/// <summary>
/// Fixed-point number for the lockstep clock: fi holds the value scaled by 2^16.
/// </summary>
public struct FixedInt
{
	const int SHIFT = 16;
	public long fi;

	public static FixedInt FromInt(int value)
	{
		FixedInt f;
		f.fi = (long)value << SHIFT;
		return f;
	}

	public int ToInt() { return (int)(fi >> SHIFT); }

	public static FixedInt operator /(FixedInt a, int b)
	{
		a.fi /= b;
		return a;
	}
}
