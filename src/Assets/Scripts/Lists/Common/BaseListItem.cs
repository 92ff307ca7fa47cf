/*
 * The contract list entries fulfil so a scrolling list can size, stack and refresh them.
 */
using UnityEngine;

public abstract class BaseListItem : MonoBehaviour
{
    public abstract float GetWidth();

    public abstract float GetHeight();

    public abstract void RefreshUi();
}
