using UnityEngine;

/// <summary>
/// Marks a GUI object that keeps the render queue of its own material: GuiElement and TextArea do
/// not set a queue group on it.
/// </summary>
public class RenderQueue : MonoBehaviour {
}
