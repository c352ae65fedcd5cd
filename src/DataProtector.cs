using System;

/// <summary>
/// In-memory masking of saved values: each holder XORs with its own key, so Mask(Mask(x)) == x.
/// Float masks leave the exponent bits alone, so a finite value stays finite while masked.
/// </summary>
public class DataProtector
{
	protected static Random _random = new Random();

	protected int _key;
	protected long _longKey;

	public DataProtector()
	{
		lock (_random)
		{
			_key = _random.Next(int.MinValue, int.MaxValue);
			_longKey = ((long)_random.Next(int.MinValue, int.MaxValue) << 32) ^ (uint)_key;
		}
	}

	public int Mask(int value)
	{
		return value ^ _key;
	}

	public long Mask(long value)
	{
		return value ^ _longKey;
	}

	public float Mask(float value)
	{
		int bits = BitConverter.SingleToInt32Bits(value) ^ (_key & unchecked((int)0x807FFFFF));
		return BitConverter.Int32BitsToSingle(bits);
	}
}
