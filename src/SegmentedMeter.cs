/*
 * Sizes a UI meter and fills its segment images to show progress. Width methods store a value in
 * numActive and set the RectTransform's width to widthFactor times it. Fill methods split
 * numActive evenly across segmentImgs and give each segment a 0-to-1 fill from where progress
 * falls in its share. Fill methods read numActive, so a width method must run first; the combined
 * methods do that, then pass numActive itself as progress. Some fill loops start at index 1 and
 * never touch the first image.
 */
using UnityEngine;
using UnityEngine.UI;

public class SegmentedMeter : ActivatableBehaviour
{
	[SerializeField]
	private float widthFactor;

	[SerializeField]
	private Image[] segmentImgs;

	/// <summary>
	/// Set only by the width methods; fill methods divide it among the segments.
	/// </summary>
	private float numActive;

	/// <summary>
	/// Like ResizeToFill, ResizeMeterWidth, UpdateMeterWidth, SetMeterWidth, SetBarWidth,
	/// ScaleBarWidth, AdjustWidthToFill and SetWidthByFill, this only stores the value and resizes;
	/// no fill changes.
	/// </summary>
	public void SetFillAmountAndWidth(float value)
	{
		numActive = value;
		GetRectTransform().sizeDelta = MathUtil.WithX(GetRectTransform().sizeDelta, widthFactor * numActive);
	}

	/// <summary>
	/// Passing numActive as progress fills every visited segment fully, since the last one ends at
	/// numActive, up to float rounding; numActive 0 empties them all.
	/// </summary>
	public void SetFillAndSegments(float value)
	{
		SetMeterWidth(value);
		FillSegmentsStartingAtOne(numActive);
	}

	/// <summary>
	/// With numActive 3 and four images, num is 0.75, so progress 1.2 gives image 1 (0.75 to 1.5) a
	/// fill of 0.6 and images 2 and 3 a fill of 0. Image 0 is skipped by this loop.
	/// </summary>
	public void UpdateSegmentFills(float progress)
	{
		// With no images the division gives infinity or NaN but the loop does not run. With
		// numActive 0, num is 0, so any positive progress fills every visited segment.
		float num = numActive / (float)segmentImgs.Length;
		for (int i = 1; i < segmentImgs.Length; i++)
		{
			Image image = segmentImgs[i];
			float num2 = (float)i * num;
			float num3 = num2 + num;
			float a = 1f;
			// Progress exactly at a segment's start leaves it empty; at or past its end fills it.
			if (progress <= num2)
			{
				a = 0f;
			}
			else if (progress < num3)
			{
				a = (progress - num2) / num;
			}
			TextUtil.SetFillAmount(image, a);
		}
	}

	public void ResizeToFill(float value)
	{
		numActive = value;
		GetRectTransform().sizeDelta = MathUtil.WithX(GetRectTransform().sizeDelta, widthFactor * numActive);
	}

	public void ResizeMeterWidth(float value)
	{
		numActive = value;
		GetRectTransform().sizeDelta = MathUtil.WithX(GetRectTransform().sizeDelta, widthFactor * numActive);
	}

	public void UpdateMeterWidth(float value)
	{
		numActive = value;
		GetRectTransform().sizeDelta = MathUtil.WithX(GetRectTransform().sizeDelta, widthFactor * numActive);
	}

	public void SetMeterWidth(float value)
	{
		numActive = value;
		GetRectTransform().sizeDelta = MathUtil.WithX(GetRectTransform().sizeDelta, widthFactor * numActive);
	}

	public void SetWidthAndFillSegments(float value)
	{
		AdjustWidthToFill(value);
		FillSegmentsScaled(numActive);
	}

	/// <summary>
	/// Skips image 0, as do UpdateSegmentFills, FillSegmentsLowered and
	/// FillSegmentsFromOneIncrement, so the first image keeps its previous fill.
	/// </summary>
	public void FillSegmentsStartingAtOne(float progress)
	{
		float num = numActive / (float)segmentImgs.Length;
		for (int i = 1; i < segmentImgs.Length; i++)
		{
			Image image = segmentImgs[i];
			float num2 = (float)i * num;
			float num3 = num2 + num;
			float a = 1f;
			if (progress <= num2)
			{
				a = 0f;
			}
			else if (progress < num3)
			{
				a = (progress - num2) / num;
			}
			TextUtil.SetFillAmount(image, a);
		}
	}

	/// <summary>
	/// Includes image 0; FillSegmentsClamped, FillSegmentsNormalized and FillSegmentsScaled apply
	/// the same rule.
	/// </summary>
	public void FillSegmentsStartingAtZero(float progress)
	{
		float num = numActive / (float)segmentImgs.Length;
		for (int i = 0; i < segmentImgs.Length; i++)
		{
			Image image = segmentImgs[i];
			float num2 = (float)i * num;
			float num3 = num2 + num;
			float a = 1f;
			if (progress <= num2)
			{
				a = 0f;
			}
			else if (progress < num3)
			{
				a = (progress - num2) / num;
			}
			TextUtil.SetFillAmount(image, a);
		}
	}

	public void FillSegmentsLowered(float progress)
	{
		float num = numActive / (float)segmentImgs.Length;
		for (int i = 1; i < segmentImgs.Length; i++)
		{
			Image image = segmentImgs[i];
			float num2 = (float)i * num;
			float num3 = num2 + num;
			float a = 1f;
			if (progress <= num2)
			{
				a = 0f;
			}
			else if (progress < num3)
			{
				a = (progress - num2) / num;
			}
			TextUtil.SetFillAmount(image, a);
		}
	}

	/// <summary>
	/// Resizes, then fills from image 0, as SetWidthAndFillSegments and SetWidthAndZeroSegments do.
	/// </summary>
	public void SetProgressAndSegments(float value)
	{
		SetBarWidth(value);
		FillSegmentsNormalized(numActive);
	}

	public void FillSegmentsClamped(float progress)
	{
		float num = numActive / (float)segmentImgs.Length;
		for (int i = 0; i < segmentImgs.Length; i++)
		{
			Image image = segmentImgs[i];
			float num2 = (float)i * num;
			float num3 = num2 + num;
			float a = 1f;
			if (progress <= num2)
			{
				a = 0f;
			}
			else if (progress < num3)
			{
				a = (progress - num2) / num;
			}
			TextUtil.SetFillAmount(image, a);
		}
	}

	public void SetBarWidth(float value)
	{
		numActive = value;
		GetRectTransform().sizeDelta = MathUtil.WithX(GetRectTransform().sizeDelta, widthFactor * numActive);
	}

	public void ScaleBarWidth(float value)
	{
		numActive = value;
		GetRectTransform().sizeDelta = MathUtil.WithX(GetRectTransform().sizeDelta, widthFactor * numActive);
	}

	public void FillSegmentsFromOneIncrement(float progress)
	{
		float num = numActive / (float)segmentImgs.Length;
		for (int i = 1; i < segmentImgs.Length; i++)
		{
			Image image = segmentImgs[i];
			float num2 = (float)i * num;
			float num3 = num2 + num;
			float a = 1f;
			if (progress <= num2)
			{
				a = 0f;
			}
			else if (progress < num3)
			{
				a = (progress - num2) / num;
			}
			TextUtil.SetFillAmount(image, a);
		}
	}

	public void FillSegmentsNormalized(float progress)
	{
		float num = numActive / (float)segmentImgs.Length;
		for (int i = 0; i < segmentImgs.Length; i++)
		{
			Image image = segmentImgs[i];
			float num2 = (float)i * num;
			float num3 = num2 + num;
			float a = 1f;
			if (progress <= num2)
			{
				a = 0f;
			}
			else if (progress < num3)
			{
				a = (progress - num2) / num;
			}
			TextUtil.SetFillAmount(image, a);
		}
	}

	public void FillSegmentsScaled(float progress)
	{
		float num = numActive / (float)segmentImgs.Length;
		for (int i = 0; i < segmentImgs.Length; i++)
		{
			Image image = segmentImgs[i];
			float num2 = (float)i * num;
			float num3 = num2 + num;
			float a = 1f;
			if (progress <= num2)
			{
				a = 0f;
			}
			else if (progress < num3)
			{
				a = (progress - num2) / num;
			}
			TextUtil.SetFillAmount(image, a);
		}
	}

	/// <summary>
	/// Resizes, then fills from image 1, leaving image 0 untouched, as SetWidthAndIncrementSegments
	/// does.
	/// </summary>
	public void SetSegmentsAndWidth(float value)
	{
		ResizeToFill(value);
		FillSegmentsStartingAtOne(numActive);
	}

	public void AdjustWidthToFill(float value)
	{
		numActive = value;
		GetRectTransform().sizeDelta = MathUtil.WithX(GetRectTransform().sizeDelta, widthFactor * numActive);
	}

	public void SetWidthByFill(float value)
	{
		numActive = value;
		GetRectTransform().sizeDelta = MathUtil.WithX(GetRectTransform().sizeDelta, widthFactor * numActive);
	}

	public void SetWidthAndZeroSegments(float value)
	{
		SetWidthByFill(value);
		FillSegmentsStartingAtZero(numActive);
	}

	public void SetWidthAndIncrementSegments(float value)
	{
		AdjustWidthToFill(value);
		FillSegmentsFromOneIncrement(numActive);
	}
}
