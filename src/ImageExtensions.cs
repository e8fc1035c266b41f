/*
 * Alpha setters for UI graphics that copy the colour, change only its alpha and assign it back,
 * since Color is a value type.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ImageExtensions
{
    public static void SetAlpha (this Graphic image, float alpha)
    {
		var color = image.color;
		color.a = alpha;
		image.color = color;
    }

    public static void SetAlpha (this RawImage image, float alpha)
    {
		var color = image.color;
		color.a = alpha;
		image.color = color;
    }
		
	public static void SetAlpha (this Image image, float alpha)
    {
		var color = image.color;
		color.a = alpha;
		image.color = color;
    }
}
