/*
 * Bool stores a boolean in one byte with sequential layout and converts implicitly to and from
 * bool. FixDeltaTime paces the game to m_targetFrameRate. Each frame it sets Time.maximumDeltaTime
 * to 1/target. It then starts a coroutine that, after the frame ends, blocks the main thread in 1
 * ms sleeps until that much real time has passed since the frame began.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;

namespace EVRILIA
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Bool
    {
        byte v;

        public static Bool True { get { Bool r; r.v = 1; return r; } }

        // operators

        public static implicit operator bool(Bool v)
        {
            // Any non-zero byte reads as true.
            return v.v == 0 ? false : true;
        }

        public static implicit operator Bool(bool v)
        {
            Bool r;
            r.v = v ? (byte)1 : (byte)0;
            return r;
        }
    }

    [AddComponentMenu("EVRILIA/Misc/FixDeltaTime")]
    public class FixDeltaTime : MonoBehaviour
    {
        public float m_targetFrameRate = 30f;

        public IEnumerator Wait()
        {
            yield return new WaitForEndOfFrame();
            float wt = Time.maximumDeltaTime; // wait time (sec)
            // This difference is the real time elapsed in the current frame. At 30 fps the wait is
            // about 33 ms.
            while (Time.realtimeSinceStartup - Time.unscaledTime  < wt)
            {
                Thread.Sleep(1);
            }
        }

        public void ApplyFrameRate()
        {
            // At the default 30 this is about 0.0333 s, which is also the most Unity will report
            // as Time.deltaTime.
            Time.maximumDeltaTime = 1f / m_targetFrameRate;
        }

        void OnEnable()
        {
            ApplyFrameRate();
        }

        void Update()
        {
            ApplyFrameRate();
            // A new coroutine starts every frame and runs once at that frame's end.
            StartCoroutine(Wait());
        }
    }

}
