/*
 * Holds shared static helpers for single-bit int masks, solid-colour textures and random floats.
 * It also picks from lists and shuffles them in place, using either Unity's Random or a supplied
 * System.Random. It refreshes localized Text fonts and parses enums without regard to case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class ClassUtils
{
	/// <summary>
	/// C# masks an int shift count to its low five bits, so index 32 gives the same mask as index
	/// 0.
	/// </summary>
	public static int IndexToBitmask (int index)
	{
		return 1 << index;
	}
	
	public static bool BitmaskSetAtIndex (int bitmask, int index)
	{
		// Compares with != 0, so index 31 (the sign bit) reads as set too.
		return (IndexToBitmask(index) & bitmask) != 0;
	}
	
	public static int SetBitmaskAtIndex (int bitmask, int index)
	{
		return IndexToBitmask(index) | bitmask;
	}
	
	public static Texture2D MakeTex (int width, int height, Color col)
	{
	    Color[] pix = new Color[width * height];
	
	    for (int i = 0; i < pix.Length; i++)
	        pix[i] = col;
	
		var result = new Texture2D(width, height);
	    result.SetPixels(pix);
	    result.Apply();
	
	    return result;
	}
	
	/// <summary>
	/// Scales NextDouble's [0,1) result into [min,max). For example, min 2, max 4 and a draw of 0.5
	/// return 3.
	/// </summary>
	public static float NextFloat(this System.Random rnd, float min, float max) 
	{
		return ((float) rnd.NextDouble()) * (max - min) + min;
	}
	
	/// <summary>
	/// Does nothing unless the language font settings ask for a reset. Otherwise it drops cached
	/// glyph info, re-requests this text's characters in the font texture and reassigns the text so
	/// that it redraws.
	/// </summary>
	public static void ResetFont(this Text text) {
		if(!GM.L.localizedFontSettings.needsReset) {
			return;
		}
		text.font.characterInfo = null;
		text.font.RequestCharactersInTexture(text.text, text.fontSize, text.fontStyle);
		text.FontTextureChanged();
		text.text = text.text;
	}
	
    public static T Last1<T>(this IList<T> list) {
        return list[list.Count - 1];
    }
	
    public static T PickRandom<T>(this IList<T> list)
    {
        // Unity's integer Range excludes its upper bound, so any index from 0 to Count-1 can be
        // chosen.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T PickRandom<T>(this IList<T> list, System.Random rnd)
    {
        return list[rnd.Next(0, list.Count)];
    }
	
    /// <summary>
    /// Shuffles the element order of the specified list.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        // This is a Fisher–Yates shuffle. Each pass swaps position n with a random position in
        // 0..n, which leaves every ordering equally likely.
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
    public static void Shuffle<T>(this IList<T> list, System.Random rnd)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rnd.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
    /// <summary>
    /// Shuffles only list[index] through list[index+length-1]. Here k and n are offsets within that
    /// window.
    /// </summary>
    public static void ShuffleRange<T>(this IList<T> list, int index, int length, System.Random rnd)
    {
        int n = length;
        while (n > 1)
        {
            n--;
            int k = rnd.Next(n + 1);
            T value = list[index + k];
            list[index + k] = list[index + n];
            list[index + n] = value;
        }
    }
	
	/// <summary>
	/// Passing true makes the name match ignore case.
	/// </summary>
	public static T ParseEnum<T>(string value) {
		return (T)System.Enum.Parse(typeof(T), value, true);
	}
	
	public static IEnumerable<T> GetEnumValues<T>()
	{
	    return (T[])System.Enum.GetValues(typeof(T));
	}
}
