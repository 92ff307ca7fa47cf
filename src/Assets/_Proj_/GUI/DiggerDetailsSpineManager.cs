/*
 * Keeps one pre-placed details digger per digger definition, indexed by def id and hidden at
 * Start. GetDigger shows, enables and restarts the requested one. ReturnDigger puts it back under
 * diggersParent and hides it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiggerDetailsSpineManager : PersistentSingleton<DiggerDetailsSpineManager> {
  public Transform diggersParent = null;
  public List<DiggerForDetailsPopup> diggers = null;


  void Start() {
    foreach (DiggerForDetailsPopup digger in diggers) {
      digger.gameObject.SetActive(false);
    }
  }


  public DiggerForDetailsPopup GetDigger(int diggerDefId) {
    DiggerForDetailsPopup digger = diggers[diggerDefId];
    digger.gameObject.SetActive(true);
    digger.EnableComponents();
    digger.RestartAnimation();
    return digger;
  }

  public void ReturnDigger(int diggerDefId) {
    DiggerForDetailsPopup digger = diggers[diggerDefId];
    digger.transform.SetParent(diggersParent);
    digger.gameObject.SetActive(false);
  }
}
