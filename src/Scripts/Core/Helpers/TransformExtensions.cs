// ------------------------------------------------------------------
// CLASS DESCRIPTION: Transform extension methods.
// ------------------------------------------------------------------

using UnityEngine;

// Provides useful extension methods to the Unity and Tk2d classes.
public static class TransformExtensions
{
    /// <summary>
    /// Sets the x position of the transform.position.
    /// </summary>
    public static void SetPositionX(this Transform t, float newX)
    {
        t.position = new Vector3(newX, t.position.y, t.position.z);
    }

    /// <summary>
    /// Sets the y position of the transform.position.
    /// </summary>
    public static void SetPositionY(this Transform t, float newY)
    {
        t.position = new Vector3(t.position.x, newY, t.position.z);
    }

    /// <summary>
    /// Sets the z position of the transform.position.
    /// </summary>
    public static void SetPositionZ(this Transform t, float newZ)
    {
        t.position = new Vector3(t.position.x, t.position.y, newZ);
    }

    /// <summary>
    /// Sets the x and y position of the transform.position.
    /// </summary>
    public static void SetPositionXY(this Transform t, float newX, float newY)
    {
        t.position = new Vector3(newX, newY, t.position.z);
    }

    /// <summary>
    /// Sets the x position of the transform.LocalPosition.
    /// </summary>
    public static void SetLocalPositionX(this Transform t, float newX)
    {
        t.localPosition = new Vector3(newX, t.localPosition.y, t.localPosition.z);
    }

    /// <summary>
    /// Sets the y position of the transform.localPosition.
    /// </summary>
    public static void SetLocalPositionY(this Transform t, float newY)
    {
        t.localPosition = new Vector3(t.localPosition.x, newY, t.localPosition.z);
    }

    /// <summary>
    /// Sets the z position of the transform.localPosition.
    /// </summary>
    public static void SetLocalPositionZ(this Transform t, float newZ)
    {
        t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, newZ);
    }

    /// <summary>
    /// Sets the X and Y position of the transform.localPosition.
    /// </summary>
    public static void SetLocalPositionXY(this Transform t, float newX, float newY)
    {
        t.localPosition = new Vector3(newX, newY, t.localPosition.z);
    }

    /// <summary>
    /// Translates the position of the transform.position.
    /// </summary>
    public static void TranslatePositionX(this Transform t, float delta)
    {
        t.position = new Vector3(t.position.x + delta, t.position.y, t.position.z);
    }

    /// <summary>
    /// Translates the position of the transform.position.
    /// </summary>
    public static void TranslatePositionY(this Transform t, float delta)
    {
        t.position = new Vector3(t.position.x, t.position.y + delta, t.position.z);
    }

    /// <summary>
    /// Translates the position of the transform.position.
    /// </summary>
    public static void TranslatePositionZ(this Transform t, float delta)
    {
        t.position = new Vector3(t.position.x, t.position.y, t.position.z + delta);
    }

    /// <summary>
    /// Translates the position of the transform.position.
    /// </summary>
    public static void TranslatePositionXY(this Transform t, float deltaX, float deltaY)
    {
        t.position = new Vector3(t.position.x + deltaX, t.position.y + deltaY, t.position.z);
    }

    /// <summary>
    /// Translates the local position of the transform.local.
    /// </summary>
    public static void TranslateLocalPositionX(this Transform t, float delta)
    {
        t.localPosition = new Vector3(t.localPosition.x + delta, t.localPosition.y, t.localPosition.z);
    }

    /// <summary>
    /// Translates the local position of the transform.local.
    /// </summary>
    public static void TranslateLocalPositionY(this Transform t, float delta)
    {
        t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y + delta, t.localPosition.z);
    }

    /// <summary>
    /// Translates the local position of the transform.local.
    /// </summary>
    public static void TranslateLocalPositionZ(this Transform t, float delta)
    {
        t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, t.localPosition.z + delta);
    }

    /// <summary>
    /// Translates the local position of the transform.local.
    /// </summary>
    public static void TranslateLocalPositionXY(this Transform t, float deltaX, float deltaY)
    {
        t.localPosition = new Vector3(t.localPosition.x + deltaX, t.localPosition.y + deltaY, t.localPosition.z);
    }

    /// <summary>
    /// Gets the x position of the local local position
    /// </summary>
    public static float GetLocalPositionX(this Transform t)
    {
        return t.localPosition.x;
    }

    /// <summary>
    /// Gets the y position of the local local position
    /// </summary>
    public static float GetLocalPositionY(this Transform t)
    {
        return t.localPosition.y;
    }

    /// <summary>
    /// Gets the z position of the local local position
    /// </summary>
    public static float GetLocalPositionZ(this Transform t)
    {
        return t.localPosition.z;
    }

    /// <summary>
    /// Gets the x position of the world position
    /// </summary>
    public static float GetPositionX(this Transform t)
    {
        return t.position.x;
    }

    /// <summary>
    /// Gets the y position of the world position
    /// </summary>
    public static float GetPositionY(this Transform t)
    {
        return t.position.y;
    }

    /// <summary>
    /// Gets the z position of the world position
    /// </summary>
    public static float GetPositionZ(this Transform t)
    {
        return t.position.z;
    }

    /// <summary>
    /// Gets the x scale of the local scale
    /// </summary>
    public static float GetScaleX(this Transform t)
    {
        return t.localScale.x;
    }

    /// <summary>
    /// Gets the y scale of the local scale
    /// </summary>
    public static float GetScaleY(this Transform t)
    {
        return t.localScale.y;
    }

    /// <summary>
    /// Gets the z scale of the local scale
    /// </summary>
    public static float GetScaleZ(this Transform t)
    {
        return t.localScale.z;
    }

    /// <summary>
    /// Sets the x scale of the transform.localScale.
    /// </summary>
    public static void SetScaleX(this Transform t, float newScale)
    {
        t.localScale = new Vector3(newScale, t.localScale.y, t.localScale.z);
    }

    /// <summary>
    /// Sets the y scale of the transform.localScale.
    /// </summary>
    public static void SetScaleY(this Transform t, float newScale)
    {
        t.localScale = new Vector3(t.localScale.x, newScale, t.localScale.z);
    }

    /// <summary>
    /// Sets the z scale of the transform.localScale.
    /// </summary>
    public static void SetScaleZ(this Transform t, float newScale)
    {
        t.localScale = new Vector3(t.localScale.x, t.localScale.y, newScale);
    }

    /// <summary>
    /// Sets the x, y, and z scales of the transform.localScale.
    /// </summary>
    public static void SetScaleUniform(this Transform t, float newScale)
    {
        t.localScale = new Vector3(newScale, newScale, newScale);
    }

    /// <summary>
    /// Rotates the transform around its x-axis by the given degrees.
    /// </summary>
    public static void SetRotationX(this Transform t, float newRotation)
    {
        t.Rotate(new Vector3(newRotation, 0, 0));
    }

    /// <summary>
    /// Rotates the transform around its y-axis by the given degrees.
    /// </summary>
    public static void SetRotationY(this Transform t, float newRotation)
    {
        t.Rotate(new Vector3(0, newRotation, 0));
    }

    /// <summary>
    /// Rotates the transform around its z-axis by the given degrees.
    /// </summary>
    public static void SetRotationZ(this Transform t, float newRotation)
    {
        t.Rotate(new Vector3(0, 0, newRotation));
    }
}
