/*
 * Makes a Light flicker by periodically scaling its intensity and range and jittering its local
 * position around the values it had at Start. setFlickeringStyle can overwrite the ranges with a
 * preset, then precomputes ten random samples per quantity. Update cycles through these tables
 * instead of drawing new random numbers at each change. Each table's counter starts at a random
 * index, so lights that share a style do not flicker in step.
 */
using UnityEngine;

public class FlickeringLightBehaviour : MonoBehaviour
{

	public enum FlickerStyle
	{
		Flame,
		SmallFlame,
		Custom
	};

	/// <summary>
	/// Custom matches no case in setFlickeringStyle, so the inspector's min/max values and
	/// deltaPosChange stay in place.
	/// </summary>
	public FlickerStyle style;

	public float minTimeChange;
	public float maxTimeChange;

	public float minIntensityChange;
	public float maxIntensityChange;

	public float minRangeChange;
	public float maxRangeChange;

	/// <summary>
	/// Half-width of the random offset on each axis. Offsets are drawn from -delta to +delta.
	/// </summary>
	public Vector3 deltaPosChange;

	float initialIntensity;
	float initialRange;
	Vector3 initialPos;

	float elapsed;
	float currentTimeChange;
	float currentIntensityMul;
	float currentRangeMul;

	

	Vector3 currentOffset;

	Vector3 cachedInitalPosition;

	Light myLight;
	Transform myTransform;

	#region flickering mem
	const int flickeringValueCount = 6;

	const int flickeringRandomEntries = 10;
	/// <summary>
	/// Six tables, in this order: interval, intensity multiplier, range multiplier, and x, y, z
	/// offsets.
	/// </summary>
	float[][] flickeringValues = new float[flickeringValueCount][];

	int[] flickeringCounters = new int[flickeringValueCount];
	#endregion

	private void setFlickeringStyle(FlickerStyle style)
	{
		switch (style)
		{
			case FlickerStyle.Flame:
				minTimeChange = 0.1f;
				maxTimeChange = 0.2f;

				minIntensityChange = 1;
				maxIntensityChange = 1.05f;

				minRangeChange = 1;
				maxRangeChange = 1.01f;

				deltaPosChange = new Vector3(0.2f, 0, 0.2f);



				break;


			case FlickerStyle.SmallFlame:
				minTimeChange = 0.1f;
				maxTimeChange = 0.2f;

				minIntensityChange = 1;
				maxIntensityChange = 1.05f;

				minRangeChange = 0.5f;
				maxRangeChange = 1.01f;

				deltaPosChange = new Vector3(0.1f, 0, 0.1f);
				break;

		}

		for (int i = 0; i < flickeringValueCount; i++)
		{
			// A random start index for each table, kept below flickeringRandomEntries so that it
			// stays a valid index.
			flickeringCounters[i] = Random.Range(0, flickeringRandomEntries);
		}

		flickeringValues[0] = new float[flickeringRandomEntries];
		flickeringValues[1] = new float[flickeringRandomEntries];
		flickeringValues[2] = new float[flickeringRandomEntries];
		flickeringValues[3] = new float[flickeringRandomEntries];
		flickeringValues[4] = new float[flickeringRandomEntries];
		flickeringValues[5] = new float[flickeringRandomEntries];
		for (int i = 0; i < flickeringRandomEntries; i++)
		{
			flickeringValues[0][i] = Random.Range(minTimeChange, maxTimeChange);
			flickeringValues[1][i] = Random.Range(minIntensityChange, maxIntensityChange);
			flickeringValues[2][i] = Random.Range(minRangeChange, maxRangeChange);
			flickeringValues[3][i] = Random.Range(-deltaPosChange.x, deltaPosChange.x);
			// Both presets leave y at 0, so Random.Range(-0, 0) returns 0 and the light moves only
			// horizontally.
			flickeringValues[4][i] = Random.Range(-deltaPosChange.y, deltaPosChange.y);
			flickeringValues[5][i] = Random.Range(-deltaPosChange.z, deltaPosChange.z);
		}
	}

	// Use this for initialization
	void Start()
{
		myLight = GetComponent<Light>();
		myTransform = transform;

		setFlickeringStyle(style);

		// Captured after the style is set and before any flicker, so every multiplier and offset
		// is applied to the light's original settings.
		initialIntensity = myLight.intensity;
		initialRange = myLight.range;
		initialPos = myTransform.localPosition;

		// The first interval is read without advancing the counter, so the first change in Update
		// reuses this same interval.
		currentTimeChange = flickeringValues[0][flickeringCounters[0]];
		cachedInitalPosition = myTransform.position;

	}

	// Update is called once per frame
	void Update()
{
		// Tests the world position cached at Start. Outside the extended camera rect the light
		// keeps its last values, and elapsed does not grow.
		if (!CameraController.checkIfObjectIsInsideExtendedCameraRect(cachedInitalPosition.x, cachedInitalPosition.z))
		{
			return;
		}

		elapsed += EvilTimer.gameplayTimer.deltaTime;

		if (elapsed > currentTimeChange)
		{
			elapsed = 0;
			currentTimeChange = flickeringValues[0][flickeringCounters[0]];
            flickeringCounters[0] = (flickeringCounters[0] + 1) % flickeringRandomEntries;

            currentIntensityMul = flickeringValues[1][flickeringCounters[1]];           
            currentRangeMul = flickeringValues[2][flickeringCounters[2]];
            currentOffset.x = flickeringValues[3][flickeringCounters[3]];
            currentOffset.y = flickeringValues[4][flickeringCounters[4]];
            currentOffset.z = flickeringValues[5][flickeringCounters[5]];

            flickeringCounters[1] = (flickeringCounters[1] + 1) % flickeringRandomEntries;
            flickeringCounters[2] = (flickeringCounters[2] + 1) % flickeringRandomEntries;
            flickeringCounters[3] = (flickeringCounters[3] + 1) % flickeringRandomEntries;
            flickeringCounters[4] = (flickeringCounters[4] + 1) % flickeringRandomEntries;
            flickeringCounters[5] = (flickeringCounters[5] + 1) % flickeringRandomEntries;
            // Example: an initial intensity of 2 and a multiplier of 1.03 give 2.06. Each change
            // starts again from the initial values, so changes never compound.
            myLight.intensity = initialIntensity * currentIntensityMul;
			myLight.range = initialRange * currentRangeMul;
			myTransform.localPosition = initialPos + currentOffset;
		}
	}
}
