/*
 * Assigns three work buttons a daily multiplier and shuffles their positions, so that they rotate
 * every day. Each button i gets factor 1+0.5·index(i), which is 1, 1.5 or 2. The three transforms
 * are moved to a rotated set of their starting positions. Both arrays need at least three
 * elements.
 */
using System;
using UnityEngine;

public class WindowWork : MonoBehaviour
{
	[SerializeField] private ButtonWork[] buttonsWors;
	[SerializeField] private Transform[] xTransforms; 
	
	private void Start()
	{
        Vector3[] positionsOld = new Vector3[3];
        for(int i = 0; i< 3; i++)
        {
            // The positions are copied first because the rotation below overwrites transforms
            // whose old positions are still needed.
            positionsOld[i] = xTransforms[i].position;
        }
		for(int i = 0; i< 3; i++)
        {
            buttonsWors[i].Factor =1+ index(i)*0.5f;
        }
        if(index(0) ==1)
        {
            xTransforms[0].position = positionsOld[2];
            xTransforms[1].position = positionsOld[0];
            xTransforms[2].position = positionsOld[1];
        }
        if(index(0) ==2)
        {
            xTransforms[0].position = positionsOld[1];
            xTransforms[1].position = positionsOld[2];
            xTransforms[2].position = positionsOld[0];
        }
	}
    
    private int index(int _input)
    {
        // Computes (i + day of month mod 3) mod 3. For example, on the 14th the day gives 2, so
        // indices 0, 1 and 2 map to 2, 0 and 1, and the factors are 2, 1 and 1.5.
        var value = _input+DateTime.Now.Day%3;
        if(value >=3) value-=3;
        return value;
    }
}
