/*
 * Shows a skin texture in a RawImage and tiles it by rewriting the width and height of the image's
 * uvRect. Each bind method stores the texture, assigns it to the RawImage and clears the cached
 * size. LateUpdate then recomputes the UV rect only when the rect's size differs from the cached
 * one. The cache methods fill any unassigned RawImage or RectTransform references from the same
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class TiledImage : ActivatableBehaviour
{
	[SerializeField]
	RawImage rawImage;
	[SerializeField]
	RectTransform imgRT;
	/// <summary>
	/// Multiplies the texture's scaled size to give the UV width; a larger value repeats the
	/// texture more times across the image.
	/// </summary>
	[SerializeField]
	float tilingFactor;

	SkinPattern.SkinTexture data;
	/// <summary>
	/// The last rect size the UV rect was computed for; setting it to zero forces a recompute on
	/// the next LateUpdate.
	/// </summary>
	Vector2 currentSizeDelta = Vector2.zero;

	private void LateUpdate()
	{
		// This runs in LateUpdate, after layout has changed this frame, so it sees the final rect
		// size.
		UpdateUvRect();
	}

	public override void CacheComponentsOnDisable()
	{
		base.CacheComponentsOnLoad();

		if (rawImage == null)
		{
			rawImage = GetComponent<RawImage>();
		}

		if (imgRT == null)
		{
			// When imgRT is unset it falls back to the RawImage's own RectTransform, so rawImage
			// must be resolved first.
			imgRT = rawImage.rectTransform;
		}
	}

	public override void CacheComponentsOnValidate()
	{
		base.CacheComponentsOnLoad();

		if (rawImage == null)
		{
			rawImage = GetComponent<RawImage>();
		}

		if (imgRT == null)
		{
			imgRT = rawImage.rectTransform;
		}
	}

	public void BindItemData(SkinPattern.SkinTexture data)
	{
		this.data = data;
		rawImage.texture = data.Texture;
		currentSizeDelta = Vector2.zero;
	}

	private void UpdateUvRect()
	{
		if (data == null)
		{
			return;
		}

		Vector2 sizeDelta = new Vector2(imgRT.rect.width, imgRT.rect.height);
		// The update is skipped when the size is unchanged; a zero-by-zero rect also matches the
		// reset value and is skipped.
		if (sizeDelta == currentSizeDelta)
		{
			return;
		}

		var imageTexSize = data.GetScaledSize1();
		var uvRect = rawImage.uvRect;
		uvRect.width = (tilingFactor * imageTexSize.x);
		// Height is scaled by the aspect ratio. For example, with tilingFactor 2, a scaled size of
		// (0.5, 0.25) and a rect of 200×100, width = 1.0 and height = 2·0.25·100/200 = 0.25.
		uvRect.height = (tilingFactor * imageTexSize.y) * sizeDelta.y / sizeDelta.x;
		// Only width and height are written; the uvRect's x and y offsets keep their values.
		rawImage.uvRect = uvRect;
		currentSizeDelta = sizeDelta;
	}

	public void ApplyItemData(SkinPattern.SkinTexture data)
	{
		this.data = data;
		rawImage.texture = data.Texture;
		currentSizeDelta = Vector2.zero;
	}

	public override void CacheComponentsOnLoad()
	{
		base.CacheComponentsOnLoad();

		if (rawImage == null)
		{
			rawImage = GetComponent<RawImage>();
		}

		if (imgRT == null)
		{
			imgRT = rawImage.rectTransform;
		}
	}

	public override void CacheComponentsOnAwake()
	{
		base.CacheComponentsOnLoad();

		if (rawImage == null)
		{
			rawImage = GetComponent<RawImage>();
		}

		if (imgRT == null)
		{
			imgRT = rawImage.rectTransform;
		}
	}

	public void AssignItemData(SkinPattern.SkinTexture data)
	{
		this.data = data;
		rawImage.texture = data.Texture;
		currentSizeDelta = Vector2.zero;
	}

	public override void CacheComponentsOnReset()
	{
		base.CacheComponentsOnLoad();

		if (rawImage == null)
		{
			rawImage = GetComponent<RawImage>();
		}

		if (imgRT == null)
		{
			imgRT = rawImage.rectTransform;
		}
	}

	public void ReplaceItemData(SkinPattern.SkinTexture data)
	{
		this.data = data;
		rawImage.texture = data.Texture;
		// Clearing the cache makes the new texture get its own UV rect even when the rect size has
		// not changed.
		currentSizeDelta = Vector2.zero;
	}

	public void SetItemData(SkinPattern.SkinTexture data)
	{
		this.data = data;
		rawImage.texture = data.Texture;
		currentSizeDelta = Vector2.zero;
	}

	public override void CacheComponents()
	{
		base.CacheComponentsOnLoad();

		if (rawImage == null)
		{
			rawImage = GetComponent<RawImage>();
		}

		if (imgRT == null)
		{
			imgRT = rawImage.rectTransform;
		}
	}

	public override void CacheComponentsOnEnable()
	{
		base.CacheComponentsOnLoad();

		if (rawImage == null)
		{
			rawImage = GetComponent<RawImage>();
		}

		if (imgRT == null)
		{
			imgRT = rawImage.rectTransform;
		}
	}
}
