// Stand-in for FingerGestures: the orbit camera and the gesture recognizers, as components whose enabled state the program switches.
using UnityEngine;

public class TBOrbit : MonoBehaviour
{
    // Whether dragging rotates the camera around its target.
    public bool isrotate = true;
}

public class DragRecognizer : MonoBehaviour { }

public class TapRecognizer : MonoBehaviour { }

public class LongPressRecognizer : MonoBehaviour { }

public class PinchRecognizer : MonoBehaviour { }
