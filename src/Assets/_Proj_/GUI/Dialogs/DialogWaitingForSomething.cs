/*
 * Shows a waiting message followed by dots that cycle from none to three and back, one step every
 * 0.3 seconds, for a 1.2 second loop. SetData sets the message and shifts the label left by half
 * its preferred width, so a width of 4 gives a local x of -2.
 */
using TMPro;
using System;
using UnityEngine;


public class DialogWaitingForSomething : DialogBase {
  private const float DELAY_BETWEEN_DOT_UPDATES = 0.3f;

  float mElapsed = 0;
  string mDotsString = string.Empty;
  string mMessage = null;

  public TextMeshPro messageLabel = null;


  public override void SetData(IGuiData dialogData) {
    base.SetData(dialogData);

    DialogDataWaitingForSomething data = (dialogData as DialogDataWaitingForSomething);
    // Turns literal backslash-n sequences in the data into real line breaks.
    mMessage = data.message.Replace("\\n", "\n");
    this.messageLabel.text = mMessage;

    float labelWidth = this.messageLabel.preferredWidth;
    this.messageLabel.transform.SetLocalPositionX(-labelWidth / 2);
  }

  protected override void OnDestroy() {
    base.OnDestroy();
  }

  void Update() {
    mElapsed += Time.deltaTime;
    if (mElapsed >= DELAY_BETWEEN_DOT_UPDATES) {
      // explicitly subtract the time instead of just using mElapsed = 0 which
      // would ignore over-elapsed time
      mElapsed -= DELAY_BETWEEN_DOT_UPDATES;
      if (mDotsString.Equals("...")) {
        mDotsString = string.Empty;
      } else {
        mDotsString = mDotsString + ".";
      }
      this.messageLabel.text = mMessage + mDotsString;
    }
  }
}
