/*
 * Static helpers for wave distance math, power-up to upgrade mapping, screen aspect checks and
 * readable number formatting.
 */
using UnityEngine;

public class PlanetTools : MonoBehaviour
{
	void Start()
	{

	}
	void Update()
	{

	}

	public static int MeterfromPattern(int wave, int id, int wavePatternCount)
	{
		int patternLength = GetPatternLength(wave, wavePatternCount);
		
		// Wave w starts at w*w*1000 meters. For example, wave 2, id 3 and 5 patterns give a length
		// of 900, so the result is 4000 + 2700 = 6700.
		return wave * wave * 1000  + id * patternLength;
	}

	public static int WaveFromMeter(int meters)
	{
		// Returns the first wave whose start is at least meters. For example, 1500 gives 2, while
		// exactly 1000 gives 1.
		int wave = 0;
		while (wave * wave * 1000 < meters) wave++;

		return wave;
	}

	public static int GetPatternLength(int wave, int wavePatternCount)
	{
		// Takes the gap between consecutive wave starts minus 500 meters, splits it evenly and
		// truncates the result.
		float lengthMeterOfWave = Mathf.Pow(wave + 1, 2) * 1000 - 500 - Mathf.Pow(wave, 2) * 1000;
		return (int) (lengthMeterOfWave / wavePatternCount);
	}

	public static UpgradeButtonType PowerUpToUpgrade(PowerUpType powerUp)
	{
		switch (powerUp)
		{
			case PowerUpType.Magnetor:   return UpgradeButtonType.MAGNETOR;
			case PowerUpType.Eclator:    return UpgradeButtonType.ECLATOR;
			case PowerUpType.Destructor: return UpgradeButtonType.DESTRUCTOR;
			case PowerUpType.Propulsor:  return UpgradeButtonType.PROPULSOR;
			case PowerUpType.Meteor:     return UpgradeButtonType.METEOR;
			case PowerUpType.esquivator: return UpgradeButtonType.ESQUIVATOR;
			case PowerUpType.invador:    return UpgradeButtonType.INVADOR;

			// Any other power-up falls back to MAGNETOR.
			default: return UpgradeButtonType.MAGNETOR;

		}
	}

	static public bool IsIphoneX()
	{
		return Camera.main.aspect < 0.47182265f;
	}

	static public bool IsIPad()
	{
		return Camera.main.aspect > 0.74f;
	}

	static public string GetReadableInt(int entry)
	{

		string abriviation = string.Empty;

		// Peels off three zero-padded digits per pass. For example, 1234567 becomes "1 234 567 "
		// with a trailing space, and values below 1000 skip the loop.
		while(entry >= 1000)
		{
			abriviation = string.Format("{0:D3}",entry - (entry /1000)*1000) + " " + abriviation;
			entry /= 1000;			
		}

		abriviation = (entry - (entry /1000)*1000).ToString()  + " "  + abriviation;

		return abriviation;
	}
}
