/*
 * Popup canvas that uses the CanvasController show and hide behaviour unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasControllerCheats : CanvasController
{
}
