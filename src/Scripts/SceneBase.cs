/*
 * Base scene behaviour that logs an error on start when no scene camera is assigned.
 */
using DG.Tweening;
using UnityEngine;

public class SceneBase : MonoBehaviour {
	public CustomCamera sceneCamera;

	protected virtual void Start() {
        if(sceneCamera == null) {
            Debug.LogError("tk2dCamera in scene {0} does not have a CustomCamera reference", gameObject.name);
        }
	}
}
