using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Generic events for objects which implement IPointerEvents.
/// </summary>
public interface IGvrGazeResponder {
  /// <summary>
  /// This physics object is the main focused object; Called every frame gazing at it.
  /// </summary>
  void OnGazeEnter();

  /// <summary>
  /// This physics object is not the main focused object.
  /// </summary>
  void OnGazeExit();

  /// <summary>
  /// Called on trigger/tap button up. Only called on the the current focused object.
  /// </summary>
  void OnGazeTrigger();
}

/// <summary>
/// A version of Pointer Events that use IGvrGazePointer
/// </summary>
public interface IGvrPointerHoverHandler : IEventSystemHandler {
  /// <summary>
  /// Receives the hover's PointerEventData, which carries the pointer position and current raycast
  /// result.
  /// </summary>
  void OnGvrPointerHover(PointerEventData eventData);
};
