using UnityEngine;

namespace Polygon
{
    /// <summary>
    /// Must sit on a child of the main camera. It copies that camera's lens and mask and renders
    /// depth into an off-screen texture on demand.
    /// </summary>
    public class DepthCamera : MonoBehaviour
    {
        private Camera mainCamera;
        private Camera depthCamera;
        private Rect screenRect;
        private Texture2D captured;
        private RenderTexture rt;

        void Start()
        {
            mainCamera = this.transform.parent.gameObject.GetComponent<Camera>();
            depthCamera = this.gameObject.GetComponent<Camera>();

            // White is the clear color. It decodes to 16777215, the largest packed value, which
            // GetWorldHitByScreenPosition treats as no hit.
            depthCamera.clearFlags = CameraClearFlags.SolidColor;
            depthCamera.backgroundColor = new Color(1.0f, 1.0f, 1.0f);
            depthCamera.depthTextureMode = DepthTextureMode.Depth;
            depthCamera.SetReplacementShader(Shader.Find("Custom/DepthShader"), "RenderType");

            depthCamera.cullingMask = mainCamera.cullingMask;
            depthCamera.fieldOfView = mainCamera.fieldOfView;
            depthCamera.nearClipPlane = mainCamera.nearClipPlane;
            depthCamera.farClipPlane = mainCamera.farClipPlane;

            this.transform.localPosition = Vector3.zero;
            this.transform.localRotation = Quaternion.identity;
            this.transform.localScale = Vector3.one;

            // Disabled so it renders only through the explicit Render call.
            depthCamera.enabled = false;

            // The buffers are sized once, so a later change in screen size leaves them at the
            // start size.
            int width = Screen.width;
            int height = Screen.height;
            screenRect = new Rect(0, 0, width, height);
            captured = new Texture2D(width, height, TextureFormat.ARGB32, false);
            rt = new RenderTexture(width, height, 24);
            rt.Create();
            depthCamera.targetTexture = rt;
        }

        /// <summary>
        /// Returns false when the pixel under screenPos is background. The pixel read stalls for a
        /// full-screen readback on every call.
        /// </summary>
        public bool GetWorldHitByScreenPosition(out Vector3 worldHit, Vector3 screenPos)
        {
            worldHit = new Vector3();

            depthCamera.Render();
            RenderTexture.active = rt;
            captured.ReadPixels(screenRect, 0, 0);

            Color color = captured.GetPixel((int)(screenPos.x), (int)screenPos.y);
            int r = (int)(color.r * 255);
            int g = (int)(color.g * 255);
            int b = (int)(color.b * 255);
            // Depth is packed into 24 bits with red lowest. For example, r=255, g=0 and b=0 give
            // 255, and the all-white pixel gives 16777215.
            int value = (b << 16) | (g << 8) | r;

            if (value == (int)(16777215))
                return false;

            // The value is scaled to a 0..1 fraction of the far plane. For example, 8388607 with a
            // far plane of 100 gives a distance of about 50.
            float zValue = value / 16777215f;
            float distance = zValue * depthCamera.farClipPlane;
            worldHit = depthCamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, distance));

            return true;
        }
    }
}
