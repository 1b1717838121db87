/*
 * Draws one progress bar each GUI pass through GUIElements, using inspector-set values.
 */
using UnityEngine;

public class TestProgressBar : MonoBehaviour {
  public float progress;
  public string text;
  public GUIStyle style;
  public Texture2D back;
  public Texture2D front;
  public Rect pos = new Rect(100, 100, 100, 100);

  void OnGUI() {
    GUIElements.ProgressBar(pos, progress, text, front, back, style);
  }
}
