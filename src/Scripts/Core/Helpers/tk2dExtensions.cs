using UnityEngine;

// Provides useful extension methods to the Unity and Tk2d classes.
public static class tk2dExtensions
{
    // tk2dTextMesh extensions

    public static void SetAlpha(this tk2dTextMesh t, float newAlpha)
    {
        // Color is a struct, so it has to be copied, changed and assigned back. Changing t.color.a
        // directly would not update the mesh.
        Color c = t.color;
        c.a = newAlpha;
        t.color = c;
    }

    public static void SetRed(this tk2dTextMesh t, float newRed)
    {
        Color c = t.color;
        c.r = newRed;
        t.color = c;
    }

    public static void SetGreen(this tk2dTextMesh t, float newGreen)
    {
        Color c = t.color;
        c.g = newGreen;
        t.color = c;
    }

    public static void SetBlue(this tk2dTextMesh t, float newBlue)
    {
        Color c = t.color;
        c.b = newBlue;
        t.color = c;
    }

    public static void SetColor(this tk2dTextMesh t, Color newColor)
    {
        t.color = newColor;
    }

    public static void SetColor(this tk2dTextMesh t, float newRed, float newGreen, float newBlue)
    {
        Color c = t.color;
        c.r = newRed;
        c.g = newGreen;
        c.b = newBlue;
        t.color = c;
    }

    public static void SetScaleX(this tk2dTextMesh t, float newScaleX)
    {
        // Vector3 is a struct, so the whole scale is replaced, keeping the other two axes.
        t.scale = new Vector3(newScaleX, t.scale.y, t.scale.z);
    }

    public static void SetScaleY(this tk2dTextMesh t, float newScaleY)
    {
        t.scale = new Vector3(t.scale.x, newScaleY, t.scale.z);
    }

    public static void SetScaleZ(this tk2dTextMesh t, float newScaleZ)
    {
        t.scale = new Vector3(t.scale.x, t.scale.y, newScaleZ);
    }

    public static void SetScaleXY(this tk2dTextMesh t, float newScaleX, float newScaleY)
    {
        t.scale = new Vector3(newScaleX, newScaleY, t.scale.z);
    }

    /// <summary>
    /// The tk2d sprites don't support the Renderer enabled flag, because each sprite contains all of its
    /// animations (animations are just different frame numbers on the same sprite). This function performs
    /// what you would have gotten if you could have referenced the Renderer component.
    /// </summary>
    public static void SetVisible(this tk2dTextMesh t, bool isVisible)
    {
        // SetActive turns off the whole GameObject, including its children and every script on it,
        // not just the rendering.
        t.gameObject.SetActive(isVisible);
    }

    // tk2d sprite extension methods

    public static float GetWidth(this tk2dBaseSprite sprite)
    {
        // Renderer bounds are world-space and axis-aligned, so they include the transform's scale
        // and grow when the sprite is rotated. This requires a Renderer on the same GameObject.
        return sprite.GetComponent<Renderer>().bounds.size.x;
    }

    public static float GetHeight(this tk2dBaseSprite sprite)
    {
        return sprite.GetComponent<Renderer>().bounds.size.y;
    }

    public static void SetAlpha(this tk2dBaseSprite t, float newAlpha)
    {
        Color c = t.color;
        c.a = newAlpha;
        t.color = c;
    }

    public static void SetRed(this tk2dBaseSprite t, float newRed)
    {
        Color c = t.color;
        c.r = newRed;
        t.color = c;
    }

    public static void SetGreen(this tk2dBaseSprite t, float newGreen)
    {
        Color c = t.color;
        c.g = newGreen;
        t.color = c;
    }

    public static void SetBlue(this tk2dBaseSprite t, float newBlue)
    {
        Color c = t.color;
        c.b = newBlue;
        t.color = c;
    }

    public static void SetColor(this tk2dBaseSprite t, Color newColor)
    {
        t.color = newColor;
    }

    public static void SetColor(this tk2dBaseSprite t, float newRed, float newGreen, float newBlue)
    {
        Color c = t.color;
        c.r = newRed;
        c.g = newGreen;
        c.b = newBlue;
        t.color = c;
    }

    public static void SetScaleX(this tk2dBaseSprite t, float newScaleX)
    {
        t.scale = new Vector3(newScaleX, t.scale.y, t.scale.z);
    }

    public static void SetScaleY(this tk2dBaseSprite t, float newScaleY)
    {
        t.scale = new Vector3(t.scale.x, newScaleY, t.scale.z);
    }

    public static void SetScaleZ(this tk2dBaseSprite t, float newScaleZ)
    {
        t.scale = new Vector3(t.scale.x, t.scale.y, newScaleZ);
    }

    public static void SetScaleXY(this tk2dBaseSprite t, float newScaleX, float newScaleY)
    {
        t.scale = new Vector3(newScaleX, newScaleY, t.scale.z);
    }

    public static float GetScaleX(this tk2dBaseSprite t)
    {
        return t.scale.x;
    }

    public static float GetScaleY(this tk2dBaseSprite t)
    {
        return t.scale.y;
    }

    public static float GetScaleZ(this tk2dBaseSprite t)
    {
        return t.scale.z;
    }

    public static void SetVisible(this tk2dBaseSprite t, bool isVisible)
    {
        t.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// Gets the width of the sprite in world space
    /// </summary>
    public static float GetSpriteWidth(this tk2dBaseSprite t)
    {
        // Read from the current sprite definition, which all sprites using it share, so the result
        // does not depend on this sprite's transform. It changes when the current sprite changes.
        return t.GetCurrentSpriteDef().GetBounds().size.x;
    }

    /// <summary>
    /// Gets the height of the sprite in world space
    /// </summary>
    public static float GetSpriteHeight(this tk2dBaseSprite t)
    {
        return t.GetCurrentSpriteDef().GetBounds().size.y;
    }

    /// <summary>
    /// Gets the (untrimmed) width of the sprite in world space
    /// </summary>
    public static float GetSpriteWidthUntrimmed(this tk2dBaseSprite t)
    {
        // Untrimmed bounds include the transparent border that was trimmed when the sprite was
        // packed.
        return t.GetCurrentSpriteDef().GetUntrimmedBounds().size.x;
    }

    /// <summary>
    /// Gets the (untrimmed) height of the sprite in world space
    /// </summary>
    public static float GetSpriteHeightUntrimmed(this tk2dBaseSprite t)
    {
        return t.GetCurrentSpriteDef().GetUntrimmedBounds().size.y;
    }

    // tk2d sprite animator extension methods

    /// <summary>
    /// The tk2d sprites don't support the Renderer enabled flag, because each sprite contains all of its
    /// animations (animations are just different frame numbers on the same sprite). This function performs
    /// what you would have gotten if you could have referenced the Renderer component.
    /// </summary>
    public static void SetVisible(this tk2dSpriteAnimator t, bool isVisible)
    {
        // Turning off the GameObject also stops this animator from updating.
        t.gameObject.SetActive(isVisible);
    }

    // tk2d sprite collection extension methods

    /// <summary>
    /// Gets the width of the sprite specified by sprite name.
    /// </summary>
    public static float GetSpriteWidth(this tk2dSpriteCollectionData t, string spriteName)
    {
        return GetSpriteSize(t, spriteName).x;
    }

    /// <summary>
    /// Gets the width of the untrimmed sprite specified by sprite name.
    /// </summary>
    public static float GetSpriteWidthUntrimmed(this tk2dSpriteCollectionData t, string spriteName)
    {
        return GetSpriteSizeUntrimmed(t, spriteName).x;
    }

    /// <summary>
    /// Gets the height of the sprite specified by sprite name.
    /// </summary>
    public static float GetSpriteHeight(this tk2dSpriteCollectionData t, string spriteName)
    {
        return GetSpriteSize(t, spriteName).y;
    }

    /// <summary>
    /// Gets the height of the untrimmed sprite specified by sprite name.
    /// </summary>
    public static float GetSpriteHeightUntrimmed(this tk2dSpriteCollectionData t, string spriteName)
    {
        return GetSpriteSizeUntrimmed(t, spriteName).y;
    }

    /// <summary>
    /// Gets the x,y,z size of the sprite specified by sprite name.
    /// </summary>
    public static Vector3 GetSpriteSize(this tk2dSpriteCollectionData t, string spriteName)
    {
        // A missing name logs an error and returns Vector3.zero, so callers get zero sizes instead
        // of an exception.
        tk2dSpriteDefinition spriteDef = t.inst.GetSpriteDefinition(spriteName);
        if (spriteDef == null)
        {
            Debug.LogError("GetSpriteSize could not find a tk2dSpriteDefinition named {0} in sprite collection {1}", spriteName, t.spriteCollectionName);
            return Vector3.zero;
        }
        return spriteDef.GetBounds().size;
    }

    /// <summary>
    /// Gets the x,y,z size of the untrimmed sprite specified by sprite name.
    /// </summary>
    public static Vector3 GetSpriteSizeUntrimmed(this tk2dSpriteCollectionData t, string spriteName)
    {
        tk2dSpriteDefinition spriteDef = t.inst.GetSpriteDefinition(spriteName);
        if (spriteDef == null)
        {
            Debug.LogError("GetSpriteSizeUntrimmed could not find a tk2dSpriteDefinition named {0} in sprite collection {1}", spriteName, t.spriteCollectionName);
            return Vector3.zero;
        }
        return spriteDef.GetUntrimmedBounds().size;
    }

    // tk2d sprite definition extension methods

    /// <summary>
    /// Gets the width of the sprite in world space
    /// </summary>
    public static float GetSpriteWidth(this tk2dSpriteDefinition t)
    {
        return t.GetBounds().size.x;
    }

    /// <summary>
    /// Gets the height of the sprite in world space
    /// </summary>
    public static float GetSpriteHeight(this tk2dSpriteDefinition t)
    {
        return t.GetBounds().size.y;
    }

    /// <summary>
    /// Gets the (untrimmed) width of the sprite in world space
    /// </summary>
    public static float GetSpriteWidthUntrimmed(this tk2dSpriteDefinition t)
    {
        return t.GetUntrimmedBounds().size.x;
    }

    /// <summary>
    /// Gets the (untrimmed) height of the sprite in world space
    /// </summary>
    public static float GetSpriteHeightUntrimmed(this tk2dSpriteDefinition t)
    {
        return t.GetUntrimmedBounds().size.y;
    }

    // tk2dUILayout extension methods

    /// <summary>
    /// Gets the width of this layout item
    /// </summary>
    public static float GetWidth(this tk2dUILayout layout)
    {
        // The width is the distance between the layout's max and min x bounds.
        return layout.GetMaxBounds().x - layout.GetMinBounds().x;
    }

    /// <summary>
    /// Gets the height of this layout item
    /// </summary>
    public static float GetHeight(this tk2dUILayout layout)
    {
        return layout.GetMaxBounds().y - layout.GetMinBounds().y;
    }
}
