using UnityEngine;

/// <summary>
/// Copies pixel blocks between Color32 pixel arrays (rows from the bottom, as Texture2D.GetPixels32
/// gives them), e.g. loaded pictures into an atlas texture.
/// </summary>
public static class ImageMerger
{
	/// <summary>
	/// Copies a width x height block from src (rows of srcWidth pixels), starting at srcX, srcY,
	/// into dst (rows of dstWidth pixels) at dstX, dstY. The part of the block outside src or dst is
	/// left out, so a smaller picture fills only its own size.
	/// </summary>
	public static void SetPixels32_src32(
		Color32[] dst, int dstWidth, int dstX, int dstY, int width, int height,
		Color32[] src, int srcX, int srcY, int srcWidth)
	{
		int srcHeight = src.Length / srcWidth;
		int dstHeight = dst.Length / dstWidth;

		int copyWidth = Mathf.Min(width, Mathf.Min(srcWidth - srcX, dstWidth - dstX));
		int copyHeight = Mathf.Min(height, Mathf.Min(srcHeight - srcY, dstHeight - dstY));

		for (int row = 0; row < copyHeight; ++row)
		{
			int srcIndex = ((srcY + row) * srcWidth) + srcX;
			int dstIndex = ((dstY + row) * dstWidth) + dstX;

			System.Array.Copy(src, srcIndex, dst, dstIndex, copyWidth);
		}
	}
}
