// Stand-in for Lean Touch (Lean): the engine's mouse as one finger with down, tap and swipe events.
using System;
using UnityEngine;

namespace Lean {
    public class LeanFinger {
        public Vector2 StartScreenPosition, ScreenPosition;
        public float Age;
        public Vector2 SwipeScreenDelta { get { return ScreenPosition - StartScreenPosition; } }
        public Vector2 ScaledSwipeDelta { get { return SwipeScreenDelta * LeanTouch.ScalingFactor; } }
    }

    public class LeanTouch : MonoBehaviour {
        public static event Action<LeanFinger> OnFingerDown, OnFingerTap, OnFingerSwipe;
        public static bool GuiInUse { get { return EngineHost.PointerOnUI; } }
        public static float ScalingFactor = 1f / 100f;
        public float SwipeThreshold = 50f; // pixels
        public float TapThreshold = 0.5f;  // seconds, unscaled

        LeanFinger finger;
        float downTime;

        void Update() {
            Vector2 pos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0)) {
                finger = new LeanFinger { StartScreenPosition = pos, ScreenPosition = pos };
                downTime = Time.unscaledTime;
                if (OnFingerDown != null) OnFingerDown(finger);
            }
            if (finger == null) return;
            finger.ScreenPosition = pos;
            finger.Age = Time.unscaledTime - downTime;
            if (!Input.GetMouseButtonUp(0)) return;
            LeanFinger f = finger;
            finger = null;
            if (f.SwipeScreenDelta.magnitude >= SwipeThreshold) {
                if (OnFingerSwipe != null) OnFingerSwipe(f);
            } else if (f.Age < TapThreshold) {
                if (OnFingerTap != null) OnFingerTap(f);
            }
        }
    }
}
