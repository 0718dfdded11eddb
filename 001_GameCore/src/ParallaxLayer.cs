 /*
  * Positions one layer from the shared normalized scroll. A layer travels its bounds size minus
  * the visible scroll area, so wider layers move farther, which creates the parallax. Bounds come
  * from the child sprites or, when useCustomArea is set, from the inspector. UpdateScrollAreaSize
  * must be called before SetScroll, or extents and scrollSize stay zero. A disabled axis keeps its
  * previous scroll.
  */
 using UnityEngine;

public class ParallaxLayer : MonoBehaviour
{
	//-------------------------------------------------------------------------
	// Variables
	//-------------------------------------------------------------------------
	public bool isHorizontal = true;
	public bool isVertical = true;
	public bool useCustomArea;
	public Vector2 scroll;

	//-------------------------------------------------------------------------
	// Inspector Variables
	//-------------------------------------------------------------------------
	[ShowIf("useCustomArea", true)]
	public Bounds bounds;

	//-------------------------------------------------------------------------
	// Internal
	//-------------------------------------------------------------------------
	[HideInInspector]
	public Vector2 extents;

	private Vector2 scrollSize;

	//-------------------------------------------------------------------------
	// Methods
	//-------------------------------------------------------------------------
	public void UpdateScrollAreaSize(Vector2 scrollSize)
	{
		// E.g. a layer 30 units wide in a 17.78-wide area gets extents.x = 12.22.
		extents = BoundsSize() - scrollSize;
		this.scrollSize = scrollSize;
	}

	public void SetScroll(Vector2 scroll)
	{
		var nextScroll = scroll;
		// A locked axis keeps its stored value and ignores that part of the shared scroll.
		if (!isHorizontal) nextScroll.x = this.scroll.x;
		if (!isVertical) nextScroll.y = this.scroll.y;

		this.scroll = nextScroll;

		UpdatePosition();
	}
	
	private void UpdatePosition()
	{
		// Scroll 0.5 centers the layer. Each axis offset is origin*(size - scrollSize) - center,
		// e.g. size 30, area 20 and scroll 1 give 0.5*10 = 5, minus the center.
		var origin = scroll - (Vector2.one * 0.5f);
		var size = BoundsSize();
		transform.localPosition = new Vector3(
			origin.x * size.x - (origin.x * scrollSize.x) - bounds.center.x, 
			origin.y * size.y - (origin.y * scrollSize.y) - bounds.center.y, 
			transform.localPosition.z
			);
	}

	public Vector2 GetNormalizedPosition(Vector3 position)
	{
		// x is measured across a span of extents centered on the layer's position, and y is
		// divided by the same span.
		var left = transform.position.x - (extents.x / 2);
		var right = transform.position.x + (extents.x / 2);
		var range = right - left;
		return new Vector2(position.x - left, position.y) / range;
	}
	
	public Vector2 GetExceedingPosition(Vector3 position)
	{
		var normalized = GetNormalizedPosition(position);
		// Gives, in world units, how far the point lies outside the span: negative to the left,
		// positive to the right, zero inside.
		if(normalized.x < 0f) return normalized * extents;
		if(normalized.x > 1f) return (normalized - Vector2.one) * extents;
		return Vector2.zero;
	}

	public void UpdateSizeAndOffset(bool changeHorizontal = true, bool changeVertical = true)
	{
		if(useCustomArea == false)
		{
			var spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
			if(spriteRenderers.Length < 1)
			{
				Debug.LogWarning("Parallax layer " + gameObject.name + 
				" couldn't find width and offset as it doesn't have any sprite renderers.");
				bounds.size = Vector2.zero;
				bounds.center = Vector2.zero;
				return;
			}
		
			var oldCenter = (Vector2)bounds.center;
			// Starts from the first renderer and grows the box to every other renderer's min and
			// max. Unity's Bounds min and max setters keep the opposite corner fixed.
			bounds = spriteRenderers[0].bounds;
			for(var i=1; i<spriteRenderers.Length; i++)
			{
				if (spriteRenderers[i].bounds.min.x < bounds.min.x) { bounds.min = new Vector2(spriteRenderers[i].bounds.min.x, bounds.min.y); }
				if (spriteRenderers[i].bounds.min.y < bounds.min.y) { bounds.min = new Vector2(bounds.min.x, spriteRenderers[i].bounds.min.y); }
				if (spriteRenderers[i].bounds.max.x > bounds.max.x) { bounds.max = new Vector2(spriteRenderers[i].bounds.max.x, bounds.max.y); }
				if (spriteRenderers[i].bounds.max.y > bounds.max.y) { bounds.max = new Vector2(bounds.max.x, spriteRenderers[i].bounds.max.y); }
			}

			// The center becomes an offset from the layer. An axis that is not being changed keeps
			// its previous offset.
			bounds.center = bounds.center - transform.position;
			if(!changeHorizontal) bounds.center = new Vector3(oldCenter.x, bounds.center.y, bounds.center.z);
			if(!changeVertical) bounds.center = new Vector3(bounds.center.x, oldCenter.y, bounds.center.z);
			if(bounds.size.x == 0f || bounds.size.y == 0f)
				Debug.LogWarning("You probably need to attach an image to " + spriteRenderers[0].gameObject.name + "'s SpriteRenderer");
		}
	}
	
	public Vector2 UpdateLayerAndKeepVisualScroll(bool changeHorizontal = true, bool changeVertical = true)
	{
		// Keeps the layer visually in place across a resize. The old scroll times the old extents
		// is the world offset, and dividing it by the new extents gives the new scroll, e.g.
		// 0.5*10 = 5 over new extents of 20 gives 0.25. The caller must apply the returned value.
		var lastPixelScroll = scroll * extents;
		UpdateSizeAndOffset(changeHorizontal, changeVertical);
		extents = BoundsSize() - scrollSize;
		return lastPixelScroll / extents;
	}
	
	public Vector2 BoundsSize()
	{
		return new Vector2(bounds.size.x, bounds.size.y);
	}
	//-------------------------------------------------------------------------
}
