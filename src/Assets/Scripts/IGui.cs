/*
 * A view that takes its IGuiData and exposes its GameObject and Transform.
 */
using UnityEngine;

public interface IGui
{
	GameObject gameObject { get; }
	Transform transform { get; }
	void SetData(IGuiData data);
}
