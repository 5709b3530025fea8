/*
 * Animates a portrait by moving its texture's uvRect across a sprite sheet laid out in quarter
 * steps, timed by the interface timer. A rest frame at (0, 0.75) is held for 1 to 3 time units
 * before a random frame is picked. There is a 70% chance of (0, 0.5) for 0.075, and a 10% chance
 * each of three other frames for 0.5, before it returns to rest.
 */
using UnityEngine;

public class GameGuiIconAnimator : MonoBehaviour
{
	float lastChange;
	/// <summary>
	/// 0 means the rest frame is shown next; 1 to 4 choose which alternate frame follows it.
	/// </summary>
	float i;
	float nextDelta;
	UITexture tex;

	
	void Start()
	{
		tex = GetComponent<UITexture>();
	}
	
	
	void Update()
	{
		if(EvilTimer.interfaceTimer.time - lastChange>nextDelta)
		{
			lastChange = EvilTimer.interfaceTimer.time;
			if(i == 0)
			{
				Rect rec = tex.uvRect;
				rec.x = 0f;
				rec.y = 0.75f;
				tex.uvRect = rec;
				// The float range is inclusive, so the rest frame is held for between 1 and 3.
				nextDelta = 1f + Random.Range(0f,2f);
				
				// The integer range excludes 100, so the checks below split 0 to 99 into 70, 10,
				// 10 and 10 percent.
				int rando = Random.Range(0,100);
				if(rando<70) 
				{
					i = 1;
				}
				
				if(rando>=70 && rando < 80)
				{
					i = 2;
				}
				
				if(rando>=80 && rando < 90)
				{
					i = 3;
				}
				
				if(rando>=90 && rando < 100)
				{
					i = 4;
				}
			}else
			if(i == 1)
			{
				Rect rec = tex.uvRect;
				rec.x = 0f;
				rec.y = 0.5f;
				tex.uvRect = rec;
				nextDelta = 0.075f;
				i = 0;
			}else
			if(i == 2)
			{
				Rect rec = tex.uvRect;
				rec.x = 0.25f;
				rec.y = 0.75f;
				tex.uvRect = rec;
				nextDelta = 0.5f;
				i = 0;
			}else
			if(i == 3)
			{
				Rect rec = tex.uvRect;
				rec.x = 0.5f;
				rec.y = 0.75f;
				tex.uvRect = rec;
				nextDelta = 0.5f;
				i = 0;
			}else
			if(i == 4)
			{
				Rect rec = tex.uvRect;
				rec.x = 0.25f;
				rec.y = 0.25f;
				tex.uvRect = rec;
				nextDelta = 0.5f;
				i = 0;
			}
			
		}
	}
}
