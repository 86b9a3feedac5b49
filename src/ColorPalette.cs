/*
 * A fixed list of 30 colors, mostly written as 0–255 channel values divided by 255, indexed by the
 * integer value of a HairColor.
 */
using TorsaRen;
using System.Collections.Generic;
using UnityEngine;

public static class ColorPalette
{		
	/// <summary>
	/// Order matters: ColorPicker lays these out row by row in three rows of ten, so entry 12 is
	/// the third button of the second row. Some channels are literal 0 or 1 rather than n/255,
	/// where 1 means full intensity.
	/// </summary>
	public static List<Color> Colors =  new List<Color>
    {
        	new Color(243f/255f,215f/255f,56f/255f),
        	new Color(243f/255f,0.81f,0.01f),
        	new Color(1f,159/255f,8f/255f),
        	
        	new Color(137/255f,104/255f,33f/255f),
        	new Color(101/255f,66/255f,20f/255f),
        	new Color(111/255f,54/255f,8f/255f),
        	new Color(63/255f,35/255f,19f/255f),

        	new Color(1f,1f,1f),
        	new Color(177/255f,178/255f,177/255f),
        	new Color(71/255f,72/255f,71/255f),
        	new Color(38/255f,39/255f,38/255f),
                        
            new Color(16/255f,65/255f,189/255f),
        	new Color(16/255f,124/255f,239/255f),
        	new Color(0f,166/255f,197/255f),
        	new Color(9/255f,214/255f,220/255f),
        	new Color(8/255f,220/255f,162/255f),
        	new Color(24/255f,205/255f,53/255f),
        	new Color(38/255f,178/255f,16/255f),
        	new Color(123/255f,1,0),
            new Color(38/255f, 1, 5 / 255f),


            new Color(115/255f,1/255f,0),
        	new Color(199/255f,25/255f,25/255f),
        	new Color(1,25/255f,24/255f),
        	new Color(243/255f,64/255f,0),
            new Color(1f, 102 / 255f, 25 / 255f),
            new Color(1,94/255f,93/255f),
        	new Color(156/255f,99/255f,1),
        	new Color(228/255f,32/255f,192/255f), 
        	new Color(166/255f,0,250/255f), 
        	new Color(87/255f,0.014f,46f/255f)
    };

    public static Color Get(HairColor color)
    {
        // An enum value outside 0–29 makes the list indexer throw.
        return Colors[(int)color];
    }
}
